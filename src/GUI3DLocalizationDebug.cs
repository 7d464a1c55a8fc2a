using UnityEngine;

/// <summary>
/// Debug controls for the texts, shown over the game when switched on from the cheats: the
/// language in use, a button per language, and the switch that shows text ids instead of texts.
/// </summary>
public class GUI3DLocalizationDebug : MonoBehaviorSingleton<GUI3DLocalizationDebug>
{
	public static bool DebugShowControls;

	public void SetDebugShowControls(bool show)
	{
		DebugShowControls = show;
	}

	private void OnGUI()
	{
		if (!DebugShowControls)
		{
			return;
		}
		GUI3DLocalization localization = GUI3DLocalization.Instance;
		GUILayout.Label("Language: " + localization.GetCurrentLanguage());
		foreach (string language in localization.Languages)
		{
			if (GUILayout.Button(language))
			{
				localization.SetCurrentLanguage(language);
			}
		}
		if (GUILayout.Button("Show text ids: " + localization.DebugFieldsVisible))
		{
			localization.SetShowDebugFields(!localization.DebugFieldsVisible);
		}
	}
}
