/*
 * Help tab of the settings screen. Its buttons open the support SDK's contact and FAQ views or
 * fixed external pages, and it shows the internal build version. Each time the tab is shown it
 * sends updated metadata to the support SDK.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsHelpTab : GameSettingsTab
{
	public Button conctactSupportButton;
	public Button faqButton;
	public Button forumsButton;
	public Button termsOfServiceButton;
	public Button privacyPolicyButton;
	public GUI3DText versionText;

	protected override void OnInit()
	{
		// Listeners are added in OnInit, so running it more than once on the same tab would make
		// each click fire more than once.
		conctactSupportButton.onClick.AddListener(() => { OnContactSupportButtonClick(); });
		faqButton.onClick.AddListener(() => { OnFaqButtonClick(); });
		forumsButton.onClick.AddListener(() => { OnForumsButtonClick(); });
		termsOfServiceButton.onClick.AddListener(() => { OnTermsOfServiceButtonClick(); });
		privacyPolicyButton.onClick.AddListener(() => { OnPrivacyPolicyButtonClick(); });

		versionText.SetTags(VersionManager.Instance.internalVersion);

	}

	protected override void OnShow()
	{
		HelpshiftSDK.Instance.UpdateMetadata();
	}

	private void OnContactSupportButtonClick()
	{
		HelpshiftSDK.Instance.ShowContactSupport();
	}

	private void OnFaqButtonClick()
	{
		HelpshiftSDK.Instance.ShowFAQs();
	}

	private void OnForumsButtonClick()
	{
		// Opens a fixed forum address with the platform's default URL handler.
		Application.OpenURL("http://forum.publisher.example/forumdisplay.php?642-Zombie-Squad");
	}

	private void OnTermsOfServiceButtonClick()
	{
		Application.OpenURL("http://www.publisher.example/public/terms-of-service.html");
	}

	private void OnPrivacyPolicyButtonClick()
	{
		Application.OpenURL("http://www.publisher.example/public/privacy-policy.html");
	}
}
