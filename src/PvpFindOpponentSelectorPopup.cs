/*
 * Popup listing opponents to fight, fetched from GameServer.FindOpponent and cached in a static
 * session variable, so reopening shows the same list until it is invalidated. Clicking a row
 * stores it in the static LastSelectedOpponent and closes with Yes, which the find-opponent screen
 * reads. The next-opponents button forces a new search, whose cost is displayed next to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PvpFindOpponentSelectorPopup : GUI3DPopup
{
    public FindOpponentResultList findOpponentResultList;

    public Button nextOpponentsButton;
    public GUI3DText nextOpponentsCostText;

    private bool waitingServer;
    private GUI3DPopup waitingServerPopup;

    /// <summary>
    /// Static so that results outlive any one popup instance; InvalidateFindOpponentResultData
    /// clears it after a battle is created.
    /// </summary>
    private static SessionVariable<FindOpponentResultData[]> findOpponentResultsData;
    private static FindOpponentResultData lastSelectedOpponent;
    public static FindOpponentResultData LastSelectedOpponent
    {
        get
        {
            return lastSelectedOpponent;
        }
    }

    public static void InvalidateFindOpponentResultData()
    {
        findOpponentResultsData.Invalidate();
        lastSelectedOpponent = null;
    }

    protected override void OnAwake()
    {
        nextOpponentsButton.onClick.AddListener(OnFindNextOpponentsClick);
    }

    /// <summary>
    /// Reuses cached results when they are valid; otherwise requests opponents without forcing a
    /// new set.
    /// </summary>
    protected override void OnPopupInit(GUI3DPopupParameters parameters)
    {
        if (findOpponentResultsData.IsValid) {
            ShowOpponentsData(findOpponentResultsData);
        }
        else {
            FindNewOpponents(false);
        }

        nextOpponentsCostText.SetTags(GameConstants.PvpFindOpponentCost);
    }

    void ShowOpponentsData(FindOpponentResultData[] opponents)
    {
        findOpponentResultList.Init(new List<FindOpponentResultData>(opponents), OnOpponentClicked);
    }

    private void OnOpponentClicked(FindOpponentResultData opponent)
    {
        lastSelectedOpponent = opponent;
        Close(PopupResult.Yes, false);
    }

    void OnFindNextOpponentsClick()
    {
        FindNewOpponents(true);
    }
    
    void FindNewOpponents(bool forceNewOpponents)
    {
        if (waitingServer)
        {
            return;
        }

        // CanFindOpponent decides, given the force flag, whether the search is allowed; if not, a
        // message popup shows and no request is sent.
        if (!GameData.Instance.PlayerData.CanFindOpponent(forceNewOpponents))
        {
            GUI3DPopupManager.Instance.ShowPopup("MessagePopup", "Not enough coins available to find a new oppponent");
            return;
        }

        waitingServer = true;
        waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");

        MonoBehaviorSingleton<GameServer>.Instance.FindOpponent(forceNewOpponents, OnFindOpponentsComplete);
    }

    /// <summary>
    /// The parameter shadows the static cache, hence the class-qualified assignment below. On
    /// failure the cache and the shown list are left unchanged.
    /// </summary>
    void OnFindOpponentsComplete(bool res, FindOpponentResultData[] findOpponentResultsData)
    {
        waitingServer = false;

        if (waitingServerPopup)
        {
            waitingServerPopup.Close(PopupResult.Cancel, true);
            waitingServerPopup = null;
        }

        if (res)
        {
            PvpFindOpponentSelectorPopup.findOpponentResultsData = findOpponentResultsData;
            ShowOpponentsData(findOpponentResultsData);
        }
    }
}
