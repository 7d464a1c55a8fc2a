using UnityEngine.UI;

/// <summary>
/// Offers one more level of squad capacity for gems: shows the capacity now and after, and the
/// price. Buying without enough gems opens the gems offer instead.
/// </summary>
public class BuyExpansionScreen : GUI3DScreen
{
	public const string GUI_NAME = "BuyExpansionPopup";

	public GUI3DText capacityText;
	public GUI3DText nextCapacityText;
	public GUI3DText costText;
	public Button buyButton;
	public Button closeButton;

	protected override void OnAwake()
	{
		buyButton.onClick.AddListener(OnBuyButton);
		closeButton.onClick.AddListener(Close);
	}

	protected override void OnGui3DInit()
	{
		SquadData squad = GameData.Instance.PlayerData.SquadData;
		SquadCapacityLevelEntry current = MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetEntryByLevel(squad.CapacityLevel);
		SquadCapacityLevelEntry next = MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetEntryByLevel(squad.CapacityLevel + 1);

		capacityText.SetTags(squad.BarracksCapacity);
		nextCapacityText.SetTags(next != null ? next.Capacity : squad.BarracksCapacity);
		// The level-up is paid with the price of the level the squad is at.
		costText.SetTags(current != null ? current.price.Gems : 0);
		buyButton.interactable = current != null && squad.CanLevelUpCapacity;
	}

	private void OnBuyButton()
	{
		SquadData squad = GameData.Instance.PlayerData.SquadData;
		SquadCapacityLevelEntry current = MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetEntryByLevel(squad.CapacityLevel);
		if (current == null || !squad.CanLevelUpCapacity)
		{
			return;
		}
		if (!GameData.Instance.PlayerData.ValidatePrice(new PriceData(0, current.price.Gems)))
		{
			GetCurrencyPopup.ShowForGems();
			return;
		}
		MonoBehaviorSingleton<GameServer>.Instance.SquadCapacityLevelUp();
		Close();
	}

	private void Close()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.DeactivateGUI(GUI_NAME);
	}
}
