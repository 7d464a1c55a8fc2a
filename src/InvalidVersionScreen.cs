/*
 * Shown when the client version is rejected. It reveals the store button for the running platform
 * and opens that platform's store page when the button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvalidVersionScreen : GUI3DScreen
{
    public GameObject iosContainer;
    public Button iosButton;
    public GameObject androidContainer;
    public Button androidButton;

    protected override void OnAwake()
    {
        androidButton.onClick.AddListener(OnAndroidButtonClick);
        iosButton.onClick.AddListener(OnIosButtonClick);

        // On any platform other than the iPhone player or Android, both containers stay hidden, so
        // neither button can be reached.
        iosContainer.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
        androidContainer.SetActive(Application.platform == RuntimePlatform.Android);       
    }

    private void OnAndroidButtonClick()
    {
        Application.OpenURL("market://details?id=com.norvelix.zombiesquad");
    }

    private void OnIosButtonClick()
    {
        Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID?mt=8");
    }
}
