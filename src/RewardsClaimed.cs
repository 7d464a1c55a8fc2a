/*
 * Popup that lists up to three claimed prizes and, when closed, hands over to the level-up screen
 * if the prizes call for it. The two static ShowPopup overloads turn PrizeData or PrizeResult
 * arrays into parameters and open the popup by name. OnGui3DInit swaps the pooled prize widgets
 * from the last showing for fresh ones and shows each prize. OnDisable returns the widgets to the
 * pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardsClaimed :
	GUI3DPopupWithParameters<RewardsClaimedParameters>
{
	/// <summary>
	/// Cap on prize widgets shown. With five prizes, only the first three appear.
	/// </summary>
	private static int MAX_REWARDS = 3;

	/// <summary>
	/// Kept so OnClosePopUp can decide whether the level-up screen follows.
	/// </summary>
	private PrizeData[] prizeData;
	private ServerPrizeGUI[] prizeGUIs;

	public Transform itemsParent;

	public GUI3DText normalTitle;
	public GUI3DText arenaTitle;

	protected override void OnAwake()
	{
		CloseButton.onClick.AddListener(OnClosePopUp);
	}

	protected override void OnGui3DInit(RewardsClaimedParameters parameters)
	{
		this.prizeData = parameters.prizeData;
		// Removing before adding keeps only one close listener when the popup is initialised again
		// after OnAwake.
		CloseButton.onClick.RemoveListener(OnClosePopUp);
		CloseButton.onClick.AddListener(OnClosePopUp);

		var prizes = parameters.serverPrizeData;
		normalTitle.gameObject.SetActive(parameters.claimType == RewardsClaimedType.Normal);
		arenaTitle.gameObject.SetActive(parameters.claimType == RewardsClaimedType.Arena);

		// Hands back the widgets from the previous showing before new ones are taken.
		MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(prizeGUIs);
		// Requests min(prize count, 3) widgets, so two prizes get two widgets.
		prizeGUIs = MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.GetServerPrizeGUI(Mathf.Min(prizes.Length, MAX_REWARDS));

		for (int i = 0; i < prizeGUIs.Length; ++i)
		{
		    if (i == MAX_REWARDS)
		    {
		        break;
		    }
			// Parenting with worldPositionStays false, followed by resetting the scale, keeps
			// pooled widgets from carrying over a transform from earlier use.
			prizeGUIs[i].transform.SetParent(itemsParent, false);
			prizeGUIs[i].transform.localScale = Vector3.one;
			prizeGUIs[i].Show(prizes[i]);
			prizeGUIs[i].gameObject.SetActive(true);
		}
	}

	public static void ShowPopup(PrizeData[] prizeData, RewardsClaimedType claimType, GUI3DPopup.OnPopupCloseHandler onClose)
	{
		var prizes = new ServerPrizeData[prizeData.Length];
		for (int i = 0; i < prizeData.Length; ++i)
		{
			prizes[i] = prizeData[i].CreateFakeServerPrizeData();
		}
		RewardsClaimedParameters parameters = new RewardsClaimedParameters();
		parameters.prizeData = prizeData;
		parameters.serverPrizeData = prizes;
		parameters.claimType = claimType;

		GUI3DPopupManager.Instance.ShowPopup("RewardsClaimPopUp", onClose, parameters);
	}

	/// <summary>
	/// Unwraps each result's PrizeData, then builds the parameters the same way as the PrizeData
	/// overload.
	/// </summary>
	public static void ShowPopup(PrizeResult[] prizeResult, RewardsClaimedType claimType, GUI3DPopup.OnPopupCloseHandler onClose)
	{
		var prizeData = new PrizeData[prizeResult.Length];
		for (int i = 0; i < prizeResult.Length; ++i)
		{
			prizeData[i] = prizeResult[i].prizeData;
		}

		var prizes = new ServerPrizeData[prizeData.Length];
		for (int i = 0; i < prizeData.Length; ++i)
		{
			prizes[i] = prizeData[i].CreateFakeServerPrizeData();
		}

		RewardsClaimedParameters parameters = new RewardsClaimedParameters();
		parameters.prizeData = prizeData;
		parameters.serverPrizeData = prizes;
		parameters.claimType = claimType;

		GUI3DPopupManager.Instance.ShowPopup("RewardsClaimPopUp", onClose, parameters);
	}

	private void OnClosePopUp()
	{
		if (LevelUpScreen.NeedToShowLevelUp(prizeData))
		{
			LevelUpScreen.ShowLevelUp(prizeData, null);
		}
	}

	private void OnDisable()
	{
		CloseButton.onClick.RemoveListener(OnClosePopUp);
		// The return is skipped when the manager singleton isn't available.
		if (MonoBehaviorSingleton<ServerPrizeGUIManager>.IsAvailable())
		{
			MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(prizeGUIs);
		}
		// Cleared so the next OnGui3DInit doesn't hand the same widgets back a second time.
		prizeGUIs = null;
	}
}
