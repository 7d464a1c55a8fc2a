/*
 * Drives the auto-play toggle button, which is enabled only at an unlocking player level. A
 * persisted flag records first use, and the button blinks until then. Init must run before any
 * click, since OnButtonClick uses the battle screen set there.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoPlayButton : MonoBehaviour
{
	public Button button;
	public ImageBlinker imageBlinker;

	/// <summary>
	/// Holds only 0 or 1, mirroring the stored preference.
	/// </summary>
	private int autoPlayUsed;
	private BattleScreen battleScreen;

	public void Awake()
	{
		this.autoPlayUsed = PlayerPrefsWrapper.GetInt("autoPlayUsed", 0);
		this.button.onClick.AddListener(this.OnButtonClick);
	}

	public void Init(BattleScreen battleScreen)
	{
		this.battleScreen = battleScreen;

		this.button.interactable = MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.IsFeatureUnlockedByLevel(PlayerFeature.AutoPlay, GameData.Instance.PlayerData.Level);

		if (this.button.interactable && this.autoPlayUsed == 0)
		{
			this.imageBlinker.StartBlinking();
		}
	}

	void OnButtonClick()
	{
		this.battleScreen.ToggleAutoPlay();

		if (this.autoPlayUsed == 0)
		{
			this.autoPlayUsed = 1;
			PlayerPrefsWrapper.SetInt("autoPlayUsed", 1);
			PlayerPrefsWrapper.Save();
		}

		if (this.imageBlinker.IsBlinking)
			this.imageBlinker.StopBlinking();
	}
}
