/*
 * Shows, hides and reports on the splash screen GUI by name through the GUI manager, and while
 * active copies the asset bundle download progress into its progress bar every frame.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
	public const string GUI_NAME = "SplashScreen";

	public GUI3DProgressBar downloadProgressBar;

	public static void Show()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME, false, false, false, null, null);
	}

	public static void Hide()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.DeactivateGUI(GUI_NAME);
	}

	public static bool IsVisible()
	{
		return MonoBehaviorSingleton<GUI3DManager>.Instance.IsActive(GUI_NAME);
	}

	public void Update()
	{
		downloadProgressBar.progress = MonoBehaviorSingleton<AssetBundlesManager>.Instance.DownloadProgress;
	}
}
