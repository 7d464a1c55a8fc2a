/*
 * Holds a map's camera setup: default and boss poses, their look-at points and optional animated
 * boss shots, which BattleCamera copies from. Awake disables the placement cameras so they serve
 * only as pose and fov references. CreateDefault makes an empty one, whose Awake logs the missing
 * default camera.
 */
using UnityEngine;

public class MapCameraInfo : MonoBehaviour
{
    public Camera defaultCamera;
    public Transform defaultCameraLookAtCenter;

    public Camera bossCamera;
    public Transform bossCameraLookAtCenter;

    public AnimatedCamera introBossCamera;
    public AnimatedCamera endBossCamera;

    public void Awake()
    {
        if (!defaultCamera)
        {
            Debug.LogError("Missing default camera configuration", this);
        }
        else
        {
            defaultCamera.enabled = false;
        }
        if (bossCamera)
        {
            bossCamera.enabled = false;
        }
    }

    public static MapCameraInfo CreateDefault()
    {
        GameObject go = new GameObject("MapCameraInfo");
        MapCameraInfo mapCameraInfo = go.AddComponent<MapCameraInfo>();

        return mapCameraInfo;
    }
}
