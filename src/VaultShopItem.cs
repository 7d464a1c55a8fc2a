/*
 * Shows one vault as a shop list row, with its title, roll price, optional icon, background,
 * remaining uses and a countdown. OnInit sets the fixed parts and calls Refresh. Refresh also
 * enables both buttons only while CanBeUsed holds at the current server time. Update redraws only
 * the countdown, at most about once per real second.
 */
using UnityEngine;
using UnityEngine.UI;

public class VaultShopItem : GUI3DScrollListItem<VaultData>
{
	public GUI3DText nameText;
	public BuyButtonUI buyButtonUI;
	public Image shopIcon;
	public Image background;
	public GUI3DText remainingTimeText;
	
	public GameObject availableContainer;
	public GUI3DText availableText;

	public Button infoButton;
	
	/// <summary>
	/// Real-time threshold in seconds since startup, moved one second ahead by each RefreshTime.
	/// </summary>
	private float nextUpdateTime = 0.0f;

	public override void Awake()
	{
		base.Awake();
		// The info button shares the row's OnButtonClick handler.
		infoButton.onClick.AddListener(OnButtonClick);
	}

	protected override void OnInit()
	{
		nameText.SetTags(dataItem.EventTitle);
		buyButtonUI.Show(dataItem.RollCostGold, dataItem.RollCostGems);

		if (!string.IsNullOrEmpty(dataItem.EventShopIcon))
		{
			shopIcon.gameObject.SetActive(true);

			Sprite sprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(dataItem.EventShopIcon);
			if (sprite != null)
			{
				shopIcon.sprite = sprite;
			}
			else
			{
				Debug.LogError("Missing shop icon " + dataItem.EventShopIcon);
			}
		}
		else
		{
			shopIcon.gameObject.SetActive(false);
		}

		Sprite backgroundSprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(dataItem.EventShopBackground);
		if (backgroundSprite != null)
		{
			background.sprite = backgroundSprite;
		}
		else
		{
			Debug.LogError("Missing shop background " + dataItem.EventShopBackground);
		}

		// Applies even when the icon is hidden or its sprite was missing, sizing the image to its
		// current sprite.
		shopIcon.SetNativeSize();

		Refresh();
	}

	public void Refresh()
	{
		RefreshTime();
		// A Limit of zero or less hides the remaining-uses display.
		if (dataItem.Limit > 0)
		{
			availableContainer.SetActive(true);
			availableText.SetTags(dataItem.GetRemainingUses());
		}
		else
		{
			availableContainer.SetActive(false);
		}

		// Both buttons are gated by the same CanBeUsed result at the current server time.
		TutorialButton.SetButtonInteractable(button, dataItem.CanBeUsed(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()));
		TutorialButton.SetButtonInteractable(infoButton, dataItem.CanBeUsed(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()));
	}

	private void RefreshTime()
	{
		remainingTimeText.SetTags(DateUtil.FormatTimeToSmallDHMS(dataItem.GetRemainingTime(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow())));
		// For example, a refresh at 20.0 s means Update redraws again once the time passes 21.0 s.
		nextUpdateTime = Time.realtimeSinceStartup + 1.0f;
	}

	public void Update()
	{
		if(Time.realtimeSinceStartup > nextUpdateTime)
		{
			RefreshTime();
		}
	}
}
