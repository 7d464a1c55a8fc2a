using UnityEngine;

/// <summary>
/// A helper script for GUI3DText which shows the current Social Platform.
/// </summary>
[RequireComponent(typeof(GUI3DText))]
public class SocialPlatformNameFormatter : MonoBehaviour {

	/// <summary>
	/// Sets the "social" tag once in Awake. A platform change later is not reflected.
	/// </summary>
	public void Awake() {
		GUI3DText guiText = GetComponent<GUI3DText>();
		if (guiText) {
			guiText.SetTag("social", PlatformLoginData.Instance.GetPlatformName());
		}
	}
}
