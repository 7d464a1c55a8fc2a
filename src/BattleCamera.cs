/*
 * Drives the battle camera. It takes its default pose from the map's camera info when a battle is
 * created or a phase ends. Each frame it eases position, rotation and field of view toward targets
 * set by SmoothPositionTo, SmoothFovTo, UseTransformAsSource, SmoothFollow or ResetToDefault, and
 * drops each smoother once it is close enough to its target. A slow idle drift takes over only
 * when no smoother is left and no shake is running. Animated cameras disable this camera while
 * they play, and it is re-enabled once all of them report done.
 */
using System;
using UnityEngine;

public class BattleCamera : MonoBehaviorSingleton<BattleCamera>
{
    private MapCameraInfo mapCameraInfo;
    private Vector3 defaultPosition;
    private Quaternion defaultRotation;
    private Vector3 defaultLookAtPosition;
    private float defaultFov;
    
    private Camera cam;
    /// <summary>
    /// Holds the mask read from the camera at startup; OnBattleDestroyed sets the mask to 0 and
    /// OnBattleCreated puts this value back.
    /// </summary>
    private int battleCullingMask;
    private float smoothPositionTime;
    private SmoothVector3 smoothPosition;
    private float smoothRotationTime;
    private SmoothQuaternion smoothRotation;
    private float smoothFovTime;
    private SmoothFloat smoothFov;
    /// <summary>
    /// While this is set, Update retargets the position and rotation smoothers to this transform
    /// every frame.
    /// </summary>
    private Transform specialCameraTransform;

    private Transform[] transformsToFollow;
    private float transformToFollowDistance;

    // Shaking stuff
    private float shakeDuration;
    /// <summary>
    /// shakeTime counts seconds since the last shake started. It is checked against shakeDuration
    /// to accept a new shake and against shakeSmoothTime to decide whether the camera is still
    /// shaking.
    /// </summary>
    private float shakeTime;
    private float shakeSmoothTime;
    private float shakeForce;
    private Vector3 shakeOffset;
    private Vector3 shakeVelocity;
    private bool shakeInverted;

    // Noise stuff
    private bool noiseStarted;
    private Vector3 noiseStartingPosition;
    private SmoothVector3 noiseSmoothPosition;
    private float noiseSmoothPositionChangeTime;

    private AnimatedCamera[] playingAnimatedCameras;

    private bool phaseHasBoss;

    public MapCameraInfo MapCameraInfo
    {
        get
        {
            return mapCameraInfo;
        }
    }

    public Camera Cam
    {
        get
        {
            return cam;
        }        
    }

    /// <summary>
    /// Initialization for each instance
    /// </summary>
    protected override void Initialize()
    {
        cam = GetComponent<Camera>();
        battleCullingMask = cam.cullingMask;

        // Running the battle teardown at startup leaves the camera idle: no skybox, black ambient
        // light and background, and a culling mask of 0, so nothing renders until a battle is
        // created.
        OnBattleDestroyed();
    }

    private void SetSkybox(Material customSkybox)
    {
        RenderSettings.skybox = customSkybox;

        if (customSkybox)
        {
            cam.clearFlags = CameraClearFlags.Skybox;
        }
        else
        {
            cam.clearFlags = CameraClearFlags.SolidColor;
        }
    }

    private void SetAmbientLight(Color color)
    {
        RenderSettings.ambientLight = color;
    }

    private void SetBackgroundColor(Color color)
    {
        cam.backgroundColor = color;
    }

    public bool HasBattleEndAnimation()
    {
        return mapCameraInfo.endBossCamera;
    }

    public void PlayEndCinematic()
    {
        // Plays only when the current phase had a boss, while HasBattleEndAnimation reports only
        // whether the clip exists.
        if (phaseHasBoss && mapCameraInfo.endBossCamera)
        {
            PlayAnimatedCamera(mapCameraInfo.endBossCamera);
        }
    }

    public bool IsPlayingAnimatedCameras
    {
        get
        {
            return playingAnimatedCameras != null;
        }
    }

    public bool ShouldShowInGameCharacters
    {
        get
        {
            // Once every animated camera is done, or none is playing, characters are shown;
            // otherwise any playing camera with showInGameCharacters off hides them.
            if (IsPlayingAnimatedCamerasDone)
            {
                return true;
            }
            if (IsPlayingAnimatedCameras)
            {
                for (int i = 0; i < playingAnimatedCameras.Length; ++i)
                {
                    if (!playingAnimatedCameras[i].showInGameCharacters)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public bool IsPlayingAnimatedCamerasDone
    {
        get
        {
            // Reports true when nothing is playing. Update relies on this: StopAnimatedCameras
            // then returns false and changes nothing.
            if (IsPlayingAnimatedCameras)
            {
                for (int i = 0; i < playingAnimatedCameras.Length; ++i)
                {
                    if (!playingAnimatedCameras[i].IsDone)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public void PlayAnimatedCamera(AnimatedCamera camera)
    {
        if (camera != null)
        {
            PlayAnimatedCameras(new AnimatedCamera[] { camera });
        }
    }

    public void PlayAnimatedCameras(AnimatedCamera[] cameras)
    {
        // The previous set is stopped first, so only the new set is tracked; a null or empty array
        // just leaves the regular camera enabled.
        StopAnimatedCameras();
        if (cameras != null && cameras.Length > 0)
        {
            playingAnimatedCameras = cameras;

            // Disable regular camera
            cam.enabled = false;
            for (int i = 0; i < playingAnimatedCameras.Length; ++i)
            {
                playingAnimatedCameras[i].Play();
            }
        }
    }

    public bool StopAnimatedCameras()
    {
        if (playingAnimatedCameras != null)
        {
            for (int i = 0; i < playingAnimatedCameras.Length; ++i)
            {
                playingAnimatedCameras[i].Stop();
            }
            playingAnimatedCameras = null;

            // Re-enable regular camera
            cam.enabled = true;

            return true;
        }
        return false;
    }

    public void SmoothPositionTo(Vector3 position, float smoothTime)
    {
        smoothPositionTime = smoothTime;
        smoothPosition = new SmoothVector3(transform.position);
        smoothPosition.Target = position;

        StopNoise();
    }

    public void SmoothFovTo(float fov, float smoothTime)
    {
        // A zero or negative smoothTime applies the fov at once and drops any running fov
        // smoother.
        if (smoothTime > 0.0f)
        {
            smoothFovTime = smoothTime;
            smoothFov = new SmoothFloat(cam.fieldOfView);
            smoothFov.Target = fov;
        }
        else
        {
            cam.fieldOfView = fov;
            smoothFov = null;
        }

        StopNoise();
    }

    public void UseTransformAsSource(Transform specialCameraTransform, float fov, float smoothTime = 0.1f)
    {
        transformsToFollow = null;
        this.specialCameraTransform = specialCameraTransform;
        smoothPositionTime = smoothTime;
        smoothRotationTime = smoothTime;
        // The fov is clamped to 10..90, so 120 becomes 90. Both smoothers start at the source's
        // pose, and Update retargets them to it every frame using smoothTime.
        smoothFov = new SmoothFloat(Mathf.Clamp(fov, 10.0f, 90.0f));
        smoothRotation = new SmoothQuaternion(specialCameraTransform.rotation);
        smoothPosition = new SmoothVector3(specialCameraTransform.position);
    }

    public void SmoothFollow(Transform[] transformsToFollow, float distance, float smoothTime = 0.1f)
    {
        smoothPositionTime = smoothTime;
        this.transformsToFollow = transformsToFollow;
        transformToFollowDistance = distance;
        // Following drives only the position; the camera keeps its current rotation and backs off
        // along its own forward axis.
        smoothFov = null;
        smoothRotation = null;
        smoothPosition = new SmoothVector3(transform.position);

        StopNoise();
    }

    public void ResetToDefault(bool smooth = false, float smoothTime = 0.5f)
    {
        transformsToFollow = null;
        specialCameraTransform = null;        

        // The instant branch snaps to the defaults and clears all smoothers; the smooth branch
        // eases all three from the current pose over smoothTime.
        if (!smooth)
        {
            transform.position = defaultPosition;
            transform.rotation = defaultRotation;
            cam.fieldOfView = defaultFov;
            smoothPosition = null;
            smoothRotation = null;
            smoothFov = null;
        }
        else
        {
            smoothPositionTime = smoothTime;
            smoothPosition = new SmoothVector3(transform.position);
            smoothPosition.Target = defaultPosition;

            smoothRotationTime = smoothTime;
            smoothRotation = new SmoothQuaternion(transform.rotation);
            smoothRotation.Target = defaultRotation;

            smoothFovTime = smoothTime;
            smoothFov = new SmoothFloat(cam.fieldOfView);
            smoothFov.Target = defaultFov;
        }

        StopNoise();
    }        

    public void OnPhaseTransitionEnded(TurnBattleSimulation.SimulationPhaseConfiguration phase)
    {
        phaseHasBoss = phase.HasBoss;
        if (phaseHasBoss && mapCameraInfo.introBossCamera)
        {
            PlayAnimatedCamera(mapCameraInfo.introBossCamera);
        }

        // A boss phase with a boss camera makes that pose the new default and snaps to it.
        // Otherwise only the stored defaults switch back to the default camera, and the camera
        // itself is not moved here.
        if (phaseHasBoss && mapCameraInfo.bossCamera)
        {
            defaultPosition = mapCameraInfo.bossCamera.transform.position;
            defaultRotation = mapCameraInfo.bossCamera.transform.rotation;
            defaultFov = mapCameraInfo.bossCamera.fieldOfView;
            defaultLookAtPosition = mapCameraInfo.bossCameraLookAtCenter.position;

            ResetToDefault(false, 0.5f);
        }
        else if (mapCameraInfo.defaultCamera)
        {
            defaultPosition = mapCameraInfo.defaultCamera.transform.position;
            defaultRotation = mapCameraInfo.defaultCamera.transform.rotation;
            defaultFov = mapCameraInfo.defaultCamera.fieldOfView;
            defaultLookAtPosition = mapCameraInfo.defaultCameraLookAtCenter.position;
        }
    }

    public void OnBattleCreated(WorldMap worldMap)
    {
        mapCameraInfo = worldMap.mapCameraInfo;
        if(mapCameraInfo == null)
        {
            // A generated info object has no default camera, so the block below is skipped and the
            // earlier defaults stay in place.
            mapCameraInfo = MapCameraInfo.CreateDefault();
        }
        mapCameraInfo.gameObject.SetActive(false);

        if (mapCameraInfo.defaultCamera)
        {
            defaultPosition = mapCameraInfo.defaultCamera.transform.position;
            defaultRotation = mapCameraInfo.defaultCamera.transform.rotation;
            defaultFov = mapCameraInfo.defaultCamera.fieldOfView;
            defaultLookAtPosition = mapCameraInfo.defaultCameraLookAtCenter.position;

            ResetToDefault(false, 0.5f);
        }

        cam.cullingMask = battleCullingMask;

        if (worldMap)
        {
            SetSkybox(worldMap.skybox);
            SetAmbientLight(worldMap.ambientLight);
            SetBackgroundColor(worldMap.backgroundColor);
        }
    }

    public void OnBattleDestroyed()
    {
        StopAnimatedCameras();

        SetSkybox(null);
        SetAmbientLight(Color.black);
        SetBackgroundColor(Color.black);
        cam.cullingMask = 0;
        smoothPosition = null;
        smoothRotation = null;
        smoothFov = null;
        StopNoise();            
    }

    public void Update()
    {
        // Camera logic runs only while a battle is loading, playing, ending or in post-end-game.
        if (MonoBehaviorSingleton<GameLogic>.Instance.State != GameState.LoadingBattle &&
            MonoBehaviorSingleton<GameLogic>.Instance.State != GameState.PlayingBattle &&
            MonoBehaviorSingleton<GameLogic>.Instance.State != GameState.PlayingBattleEnd &&
            MonoBehaviorSingleton<GameLogic>.Instance.State != GameState.PostEndGame)
        {            
            return;
        }

        float dt = Time.deltaTime;
        // A zero deltaTime, as when time scale is 0, skips the whole frame, including the idle
        // drift that would otherwise run on unscaled time.
        if (dt == 0)
        {
            return;
        }

        if (IsPlayingAnimatedCamerasDone)
        {
            if (StopAnimatedCameras())
            {
                // Reset the noise if the camera is done, we have to make sure the camera doesn't freak out
                noiseStarted = false;
            }
        }

        // Because these targets are refreshed every frame, neither smoother finishes while a
        // special transform is set.
        if (specialCameraTransform != null)
        {
            if (smoothPosition != null)
            {
                smoothPosition.Target = specialCameraTransform.position;
            }
            if (smoothRotation != null)
            {
                smoothRotation.Target = specialCameraTransform.rotation; ;
            }
        }

        // The target is the centroid pulled back along forward. For example, targets at (0,0,0)
        // and (4,0,0) with a distance of 10 and forward (0,0,1) give (2,0,-10).
        if (transformsToFollow != null && transformsToFollow.Length > 0 && smoothPosition != null)
        {
            Vector3 centerPos = Vector3.zero;
            for (int i = 0; i < transformsToFollow.Length; ++i)
            {
                centerPos += transformsToFollow[i].position;
            }
            centerPos /= transformsToFollow.Length;
            smoothPosition.Target = centerPos - transform.forward * transformToFollowDistance;
        }

        if (smoothPosition != null)
        {
            cam.transform.position = smoothPosition.Update(smoothPositionTime, dt);            
            // The position smoother is dropped only for plain moves, and only within 0.1 units,
            // since the 0.01 test is on squared distance. During a shake it is kept, so each
            // frame's position is rewritten here before UpdateShake adds its offset, and offsets
            // do not build up.
            if (transformsToFollow == null && specialCameraTransform == null && !IsShaking())
            {
                if (Mathf.Abs((smoothPosition.Value - smoothPosition.Target).sqrMagnitude) < 0.01f)
                {
                    smoothPosition = null;
                }
            }
        }

        if (smoothRotation != null)
        {
            cam.transform.rotation = smoothRotation.Update(smoothRotationTime, dt);
            // Rotation finishes within 0.01 degrees of its target unless a special transform is
            // being tracked.
            if (specialCameraTransform == null && Mathf.Abs(Quaternion.Angle(smoothRotation.Value, smoothRotation.Target)) < 0.01f)
            {
                smoothRotation = null;
            }
        }

        if (smoothFov != null)
        {
            cam.fieldOfView = smoothFov.Update(smoothFovTime, dt);
            if (Mathf.Abs(smoothFov.Value - smoothFov.Target) < 0.01f)
            {
                smoothFov = null;
            }
        }

        UpdateShake(dt);
        // The drift runs only when nothing else is moving the camera, and it uses unscaled time.
        if (smoothFov == null && smoothRotation == null && smoothPosition == null && !IsShaking())
        {
            UpdateNoise(Time.unscaledDeltaTime);
        }
    }

    #region Noise Stuff
    private void UpdateNoise(float dt)
    {
        if (!noiseStarted)
        {
            noiseStartingPosition = cam.transform.position;
            noiseSmoothPosition = new SmoothVector3(noiseStartingPosition);
            noiseSmoothPositionChangeTime = 0;
            noiseStarted = true;
        }

        float noiseSmoothTime = 2.0f;
        float noiseDistance = 0.5f;
        noiseSmoothPositionChangeTime -= dt;
        if (noiseSmoothPositionChangeTime < 0)
        {
            // Every second (half the 2 s smoothing time) a new target is picked within 0.5 units
            // of the anchor, right/left and up/down in the default orientation. For example, a
            // Random.value of 0.9 gives 0.5 * 0.4 * 2 = 0.4 units.
            noiseSmoothPosition.Target = noiseStartingPosition + defaultRotation * Vector3.right * noiseDistance * (UnityEngine.Random.value - 0.5f) * 2 + defaultRotation * Vector3.up * noiseDistance * (UnityEngine.Random.value - 0.5f) * 2;
            noiseSmoothPositionChangeTime = noiseSmoothTime * 0.5f;
        }
        cam.transform.position = noiseSmoothPosition.Update(noiseSmoothTime, dt);
        // Keeps the aim fixed on the default look-at point while the position wanders.
        cam.transform.LookAt(defaultLookAtPosition, Vector3.up);
    }

    private void StopNoise()
    {
        noiseStarted = false;
    }
    #endregion

    #region Shake Stuff
    public void Shake(float intensity)
    {
        // The single-argument form uses the value for both duration in seconds and force, so
        // Shake(0.3) shakes for 0.3 s with force 0.3.
        Shake(intensity, intensity, false);
    }

    public void Shake(float duration, float force, bool inverted)
    {
        if (GameSettings.Instance.disableShake)
        {
            return;
        }

        // Only allow one shake at a time
        if (shakeTime >= shakeDuration)
        {
            // The check compares shakeTime with shakeDuration, not shakeSmoothTime, so a new shake
            // can replace one that is still in its damping tail.
            shakeDuration = duration;
            shakeForce = force;
            shakeTime = 0;
            shakeOffset = Vector3.zero;
            shakeVelocity = Vector3.zero;
            shakeInverted = inverted;
            // A normal shake runs for twice its duration: its force falls to 0 over shakeDuration
            // and the offset settles over the rest. An inverted shake ramps up to full force and
            // ends at shakeDuration.
            shakeSmoothTime = shakeInverted ? shakeDuration : shakeDuration * 2.0f;

            // Force a smooth position in case the camera is set to follow. This is because depending
            // on the update order, the position can be overriden by the tracking logic
            if (smoothPosition == null)
            {
                smoothPosition = new SmoothVector3(transform.position);
                smoothPositionTime = 0.5f;
            }

            StopNoise();
        }
    }

    protected bool IsShaking()
    {
        // Both values start at 0, so no shake runs until Shake sets a smooth time.
        return shakeTime < shakeSmoothTime;
    }

    protected void UpdateShake(float dt)
    {
        if (IsShaking())
        {
            shakeTime += dt;
            // Lerp clamps, so with force 1 and duration 0.5, at 0.25 s a normal shake gives 0.5
            // falling, an inverted one 0.5 rising, and after 0.5 s a normal shake gives 0.
            float scaling = (shakeInverted ? Mathf.Lerp(0.0f, shakeForce, shakeTime / shakeDuration) : Mathf.Lerp(shakeForce, 0.0f, shakeTime / shakeDuration));
            // The offset chases a fresh random point each frame with a 0.04 s damp, so the jitter
            // is smoothed rather than jumpy. Only its x and y are applied, along the camera's
            // right and up axes.
            shakeOffset = Vector3.SmoothDamp(shakeOffset, UnityEngine.Random.onUnitSphere * scaling, ref shakeVelocity, 0.04f, float.PositiveInfinity, dt);
            cam.transform.position += cam.transform.right * shakeOffset.x + cam.transform.up * shakeOffset.y;
        }
    }
    #endregion
}
