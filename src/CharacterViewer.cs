/*
 * Runs an in-game viewer that cycles through a list of prefabs of component type T. It spawns one
 * at a time at the origin and drives its Animator with a chosen clip through an override
 * controller. Start loads the list through the overridable LoadAllAssets, spawns the first entry
 * and then calls OnInitialize. Subclasses fill the list and supply clips, animator and camera
 * target through the virtual hooks. OnGUI draws two immediate-mode panels every frame, and a
 * change of asset or clip index, or the Reload button, makes InstantiateAsset destroy and rebuild
 * the shown instance. The same panels switch additively loaded scenes, set playback speed and copy
 * a PNG snapshot to the clipboard.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterViewer<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// Base controller wrapped by each override controller; only its first clip is replaced by the
	/// selected clip, so with no clips InstantiateAsset logs an error and leaves the animator's
	/// controller unchanged.
	/// </summary>
	public RuntimeAnimatorController defaultController;
	public CharacterViewerCamera cam;
	public GameObject background;
	/// <summary>
	/// Source prefabs, not scene instances; currentIndex indexes into this list and OnGUI draws
	/// nothing while it is empty.
	/// </summary>
	protected List<T> assetList = new List<T>();
	/// <summary>
	/// Clips of the current prefab with nulls removed; currentAnimationIndex is reset to 0 whenever
	/// it falls outside this list.
	/// </summary>
	protected List<AnimationClip> selectedAssetClips = new List<AnimationClip>();
	/// <summary>
	/// Scene names cycled by the Environment panel; currentSceneIndex wraps within this array.
	/// </summary>
	public string[] availableScenes;

	private int currentIndex = 0;
	private int currentAnimationIndex;
	private bool playing = true;
	private bool showCharacter = true;
	private float currentSpeed = 1.0f;
	/// <summary>
	/// The live instance in the scene, destroyed and replaced on every rebuild.
	/// </summary>
	protected T selectedAsset;
	protected Animator selectedAssetAnimator;
	private bool forceLoopable;
	private RenderTexture renderTexture;
	/// <summary>
	/// Kept within 1..8 by the GUI buttons and applied only to the snapshot render texture.
	/// </summary>
	private int antialiasing = 4;
	private int currentSceneIndex;
	private bool useScene;
	/// <summary>
	/// 0, 1 or 2, choosing a snapshot of 1280x720, 1920x1080 or 3840x2160.
	/// </summary>
	private int imageSize;

	public void Start()
	{
		// InstantiateAsset indexes assetList, so LoadAllAssets has to leave at least one entry
		// before the first spawn.
		LoadAllAssets();
		InstantiateAsset(currentIndex);
		OnInitialize();
	}

	protected virtual void OnInitialize()
	{
	}

	protected virtual void LoadAllAssets()
	{
		// Third-party asset views should handle this.
	}

	protected void LoadAllAssetsAtPath(string path)
	{
		// Replaces the whole list with every asset of type T found under that folder of a
		// Resources directory.
		assetList = new List<T>(Resources.LoadAll<T>(path));
	}

	private bool IgnorePath(string filename)
	{
		return filename.EndsWith(".meta");
	}

	protected void EditorLoadAllAssetsAtDirectory(DirectoryInfo directory, List<T> assetList)
	{
		Debug.LogWarning("Cannot preview animations in web player");
	}

	protected virtual void OnAssetGUI(T asset)
	{
	}

	public void Update()
	{
		// Reapplies the Show Character toggle every frame; the Unity null check skips a destroyed
		// instance.
		if (selectedAsset)
		{
			selectedAsset.gameObject.SetActive(showCharacter);
		}
	}

	public void OnGUI()
	{
		if(assetList.Count == 0)
		{
			return;
		}

		// Environment
		GUILayout.BeginArea(new Rect(300, 10, 250, 600));
		GUILayout.BeginVertical("Environment", "Window");
		if (background)
		{
			bool wasActive = background.activeSelf;
			background.SetActive(GUILayout.Toggle(wasActive, "Show Grid"));
		}

		bool destroyCurrentScene = false;

		bool toggled = useScene;
		// Captured before the arrow buttons run so the previously loaded scene can still be
		// unloaded by name.
		int old_index = currentSceneIndex;
		useScene = GUILayout.Toggle(useScene, "Use Scene");
		showCharacter = GUILayout.Toggle(showCharacter, "Show Character");
		if (toggled != useScene)
		{
			destroyCurrentScene = true;
		}
		GUILayout.BeginHorizontal();
		if (availableScenes.Length > 0 && useScene)
		{
			int len = availableScenes.Length;
			if (GUILayout.Button("<<"))
			{
				destroyCurrentScene = true;
				currentSceneIndex--;
				// Wraps backwards: with three scenes, index 0 becomes 2.
				if (currentSceneIndex < 0)
				{
					currentSceneIndex = len - 1;
				}
			}

			GUILayout.Label("Current scene: " + availableScenes[currentSceneIndex]);

			if (GUILayout.Button(">>"))
			{
				destroyCurrentScene = true;
				// Wraps forwards: with three scenes, index 2 becomes 0.
				currentSceneIndex = (currentSceneIndex + 1) % len;
			}
		}

		if (destroyCurrentScene)
		{
			// Additive loading keeps the viewer's own scene loaded alongside the chosen one.
			if (useScene)
			{
				SceneManager.UnloadScene(availableScenes[old_index]);
				SceneManager.LoadScene(availableScenes[currentSceneIndex], LoadSceneMode.Additive);
			}
			else
			{
				SceneManager.UnloadScene(availableScenes[currentSceneIndex]);
			}
		}

		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(10, 10, 250, 600));
		GUILayout.BeginVertical(assetList[currentIndex].name, "Window");
		if(selectedAsset)
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			OnAssetGUI(selectedAsset);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		// Old values are captured before the buttons so a change can be detected after layout and
		// trigger one rebuild.
		int oldIndex = currentIndex;
		int oldAnimationIndex = currentAnimationIndex;
		bool oldForceLoopable = forceLoopable;
		if (GUILayout.Button("<<<", GUILayout.Width(100)))
		{
			// Wraps backwards: with four assets, index 0 becomes 3.
			currentIndex = currentIndex - 1 < 0 ? assetList.Count - 1 : currentIndex -1;
		}
		if (GUILayout.Button(">>>", GUILayout.Width(100)))
		{
			currentIndex = currentIndex + 1 > assetList.Count - 1 ? 0 : currentIndex + 1;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		// Guards the label against an index left over from a previous asset with more clips.
		if (selectedAssetClips.Count > 0 && currentAnimationIndex < selectedAssetClips.Count)
		{
			if(selectedAssetClips[currentAnimationIndex])
			{
				GUILayout.Label(selectedAssetClips[currentAnimationIndex].name);
			}
			else
			{
				GUILayout.Label("NONE");
			}
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("<<<", GUILayout.Width(100)))
			{
				currentAnimationIndex = currentAnimationIndex - 1 < 0 ? selectedAssetClips.Count - 1 : currentAnimationIndex -1;
			}
			if (GUILayout.Button(">>>", GUILayout.Width(100)))
			{
				currentAnimationIndex = currentAnimationIndex + 1 > selectedAssetClips.Count - 1 ? 0 : currentAnimationIndex + 1;
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}

		if(selectedAssetAnimator)
		{
			// Animation speed
			GUILayout.Label("Animation speed: " + currentSpeed);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();

			if (GUILayout.Button("<<<", GUILayout.Width(75)))
			{
				currentSpeed /= 2.0f;
			}

			if (GUILayout.Button(playing ? "Pause" : "Play"))
			{
				playing = !playing;
			}

			if (GUILayout.Button(">>>", GUILayout.Width(75)))
			{
				currentSpeed *= 2.0f;
			}

			// The speed range is 0.125 to 8, so starting from 1, three halvings or three doublings
			// reach either end. Pausing sets the animator speed to 0 but keeps currentSpeed, so
			// Play resumes at the chosen speed.
			currentSpeed = Mathf.Clamp(currentSpeed, 0.125f, 8.0f);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			// Animation loop
			selectedAssetAnimator.speed = playing ? currentSpeed : 0;
		}
		
		bool reload = GUILayout.Button("Reload");
		if(reload || oldForceLoopable != forceLoopable || oldIndex != currentIndex ||
			oldAnimationIndex != currentAnimationIndex)
		{
			InstantiateAsset(currentIndex);
		}

		if (GUILayout.Button("Take snapshot"))
		{
			Texture2D png = SaveSnapshot();
			if (png)
			{
				// The PNG bytes are Base64-encoded and prefixed as a data URI, so the clipboard
				// holds a single text string.
				byte[] buffer = png.EncodeToPNG();
				string encoded = Convert.ToBase64String(buffer);
				string final = "data:image/png;base64," + encoded;
				GUIUtility.systemCopyBuffer = final;
			}
		}

		// Antialiasing
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<<", GUILayout.Width(75)))
		{
			antialiasing = Mathf.Max(antialiasing - 1, 1);
		}

		GUILayout.Label("AA: " + antialiasing);
		if (GUILayout.Button(">>", GUILayout.Width(75)))
		{
			antialiasing = Mathf.Min(antialiasing + 1, 8);
		}
		GUILayout.EndHorizontal();

		// Image Size
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<<", GUILayout.Width(75)))
		{
			// Clamped to 0..2 to match the three sizes that SaveSnapshot and GetImageSizeName
			// know.
			imageSize = Mathf.Max(imageSize - 1, 0);
		}

		GUILayout.Label(GetImageSizeName(imageSize));
		if (GUILayout.Button(">>", GUILayout.Width(75)))
		{
			imageSize = Mathf.Min(imageSize + 1, 2);
		}
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	private string GetImageSizeName(int imageSize)
	{
		switch (imageSize)
		{
			case 0:
				{
					return "720p";
				}
			case 1:
				{
					return "1080p";
				}
			case 2:
				{
					return "4K";
				}
		}

		return string.Empty;
	}

	/// <summary>
	/// Renders the camera once into a temporary render texture and reads it back into a new
	/// Texture2D. It then restores the camera target and the active render texture.
	/// </summary>
	private Texture2D SaveSnapshot()
	{
		Camera camera = cam.GetComponent<Camera>();

		// Defaults to 720p, which is used when imageSize is 0.
		int x = 1280;
		int y = 720;
		if (imageSize == 1)
		{
			x = 1920;
			y = 1080;
		}
		else if (imageSize == 2)
		{
			x = 3840;
			y = 2160;
		}

		renderTexture = new RenderTexture(x, y, 32);
		renderTexture.format = RenderTextureFormat.ARGB32; //this should already be the default
		renderTexture.filterMode = FilterMode.Trilinear;
		renderTexture.antiAliasing = antialiasing;
		renderTexture.Create();
		renderTexture.DiscardContents();

		camera.clearFlags = CameraClearFlags.SolidColor;
		// A fully transparent clear colour gives the PNG a transparent background around the
		// character.
		camera.backgroundColor = new Color(0, 0, 0, 0);
		camera.targetTexture = renderTexture;
		// The previously active render texture is saved so it can be restored after reading.
		RenderTexture currentActive = RenderTexture.active;

		// ReadPixels reads from RenderTexture.active, so the camera's target must be made active
		// before the read.
		RenderTexture.active = camera.targetTexture;
		camera.Render();

		Texture2D imageOverview = new Texture2D(camera.pixelWidth, camera.pixelHeight, TextureFormat.ARGB32, false);
		imageOverview.ReadPixels(new Rect(0, 0, camera.targetTexture.width, camera.targetTexture.height), 0, 0);
		// Apply uploads the read pixels so the texture content is complete before encoding.
		imageOverview.Apply();

		// Detaching the target lets the camera render to the screen again.
		camera.targetTexture = null;
		
		renderTexture.DiscardContents();

		RenderTexture.active = currentActive;

		// Frees the GPU memory of the render texture; the returned Texture2D holds its own copy of
		// the pixels.
		renderTexture.Release();
		return imageOverview;
	}

	protected virtual void OnInstantiateAsset(T assetInstance, Animator assetAnimator)
	{
		// Any asset-specific things should go here.
	}

	private void InstantiateAsset(int index)
	{
		if (selectedAsset)
		{
			// DestroyImmediate removes the old instance within this frame, so the old and new
			// instance never coexist.
			DestroyImmediate(selectedAsset.gameObject);
		}

		selectedAsset = Instantiate(assetList[currentIndex]) as T;
		selectedAsset.name = assetList[currentIndex].name;
		selectedAsset.transform.position = Vector3.zero;
		// Turning the model 180 degrees about Y makes it face negative Z. The camera starts on
		// that side, because an azimuth of -π/2 gives a negative Z offset.
		selectedAsset.transform.rotation = Quaternion.Euler(Vector3.up * 180);
		selectedAsset.transform.localScale = Vector3.one;

		selectedAssetAnimator = GetAnimatorFromSelectedAsset(selectedAsset);
		if (selectedAssetAnimator)
		{
			// The new animator picks up the current speed at once; OnGUI applies pause state on
			// its next pass.
			selectedAssetAnimator.speed = currentSpeed;
		}
		// Clips are read from the prefab, not the instance, and nulls are dropped so every index
		// refers to a real clip.
		selectedAssetClips = GetAnimationClipsFromSelectedAsset(assetList[currentIndex]);
		selectedAssetClips.RemoveAll(x => x == null);
		if (currentAnimationIndex >= selectedAssetClips.Count)
		{
			currentAnimationIndex = 0;
		}

		// Fuck you particle effects
		ParticleSystem[] particleSystems = selectedAsset.gameObject.GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < particleSystems.Length; i++)
		{
			particleSystems[i].gameObject.SetActive(false);
		}

		if (selectedAssetClips.Count > 0 && currentAnimationIndex < selectedAssetClips.Count && currentAnimationIndex >= 0)
		{
			AnimationClip clip = selectedAssetClips[currentAnimationIndex];
			if (clip != null && selectedAssetAnimator)
			{
				// A fresh override controller is built per rebuild, so defaultController itself is
				// never modified.
				AnimatorOverrideController overrideController = new AnimatorOverrideController();
				overrideController.runtimeAnimatorController = defaultController;
				if (overrideController.animationClips.Length > 0)
				{
					AnimationClipPair clipPair = new AnimationClipPair();
					clipPair.originalClip = overrideController.animationClips[0];
					clipPair.overrideClip = clip;
					overrideController.clips = new[] { clipPair };
					selectedAssetAnimator.runtimeAnimatorController = overrideController;
				}
				else
				{
					Debug.LogError("Animation controller has no clips!");
				}
			}
		}

		// The hook runs after the animator and controller are set up and before the camera is
		// retargeted.
		OnInstantiateAsset(selectedAsset, selectedAssetAnimator);

		if (cam)
		{
			cam.SetTargetTransform(GetTargetTransformFromSelectedAsset(selectedAsset));
		}
	}

	protected virtual List<AnimationClip> GetAnimationClipsFromSelectedAsset(T asset)
	{
		return new List<AnimationClip>();
	}

	/// <summary>
	/// By default uses the first Animator found in the instance or its children.
	/// </summary>
	protected virtual Animator GetAnimatorFromSelectedAsset(T asset)
	{
		return asset.GetComponentInChildren<Animator>();
	}

	protected virtual Transform GetTargetTransformFromSelectedAsset(T asset)
	{
		return asset.transform;
	}
}
