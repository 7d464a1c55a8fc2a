/*
 * Keeps the squad-size label and layout in line with the hero count and barracks capacity. It
 * checks every frame but redraws only when either number changes. The layout shows recruiting
 * while there is room, an upgrade when the squad is full and capacity can be raised, or a maximum
 * state otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamSquadCapacityButton : MonoBehaviour
{
	public GUI3DLayout layout;
	public GUI3DText amountText;
	public Button recruitButton;
	public Button levelUpCapacityButton;

	/// <summary>
	/// Starting at -1 forces the first Update to draw.
	/// </summary>
	private int lastAmount = -1;
	private int lastCapacity = -1;

	public void Awake()
	{
		recruitButton.onClick.AddListener(OnRecruitButton);
		levelUpCapacityButton.onClick.AddListener(OnLevelUpCapacityButton);
	}

	public void Update()
	{
		SquadData squadData = GameData.Instance.PlayerData.SquadData;
		int squadCount = squadData.Heroes.Count;
		int squadCapacity = squadData.BarracksCapacity;

		if (lastAmount != squadCount || lastCapacity != squadCapacity)
		{
			lastAmount = squadCount;
			lastCapacity = squadCapacity;

			amountText.SetTags(squadCount, squadCapacity);

			// For example, 10 of 12 loads Recruit, while 12 of 12 loads Expansion if capacity can
			// be raised and MaxHeroes otherwise.
			if (squadCount < squadCapacity)
			{
				layout.LoadFromLayout("Recruit");
			}
			else if(squadData.CanLevelUpCapacity)
			{
				layout.LoadFromLayout("Expansion");
			}
			else
			{
				layout.LoadFromLayout("MaxHeroes");
			}
		}
	}

	public void OnRecruitButton()
	{
		ShopScreen.Show(ShopScreenTabIndex.Summons);
	}

	public void OnLevelUpCapacityButton()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(BuyExpansionScreen.GUI_NAME);
	}
}
