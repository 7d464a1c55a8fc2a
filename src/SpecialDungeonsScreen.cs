/*
 * Builds the special dungeon list from two sources: master campaign entries of the special dungeon
 * type, and any currently active dungeons from game data. It then shows the list and selects the
 * first entry. Selecting an entry fills the stage list from either the campaign's
 * normal-difficulty stages or the active dungeon's stages, and marks the selected item. Clicking a
 * stage moves to the party selector with that stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class SpecialDungeonsScreen : GUI3DScreen
{
	public Button closeButton;
	public SpecialDungeonScrollList specialDungeonScrollList;
	public SpecialDungeonStageScrollList specialDungeonStageScrollList;

	protected override void OnAwake()
	{
		closeButton.onClick.AddListener(OnCloseButton);
	}

	protected override void OnGui3DInit()
	{
		List<SpecialDungeonData> dungeons = new List<SpecialDungeonData>();

		List<CampaignEntry> specialCampaigns = MasterList<CampaignMasterList, CampaignEntry>.Instance.Entries.FindAll(x => x.CampaignType == CampaignType.SpecialDungeon);
		int serverTime = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		// Campaigns are ordered by time until their required day of week, soonest first. On a tie,
		// a campaign with day requirement Any comes before one with a specific day, so two entries
		// both at time 0, one Any and one with a set day, put Any first.
		specialCampaigns.Sort((x, y) =>
		{
			int a = MonoBehaviorSingleton<GameServer>.Instance.GetTimeUntilDayOfWeek(serverTime, x.DayRequirement);
			int b = MonoBehaviorSingleton<GameServer>.Instance.GetTimeUntilDayOfWeek(serverTime, y.DayRequirement);
			if (a < b)
			{
				return -1;
			}
			else if (a > b)
			{
				return 1;
			}
			else
			{
				if (x.DayRequirement == ServerDayOfWeek.Any && y.DayRequirement != ServerDayOfWeek.Any)
				{
					return -1;
				}
				else if (x.DayRequirement != ServerDayOfWeek.Any && y.DayRequirement == ServerDayOfWeek.Any)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		});

		foreach (var campaign in specialCampaigns)
		{
			dungeons.Add(new SpecialDungeonData(campaign));
		}

		if (GameData.Instance.ActiveDungeonsData != null)
		{
			foreach (var dungeon in GameData.Instance.ActiveDungeonsData)
			{
				if (dungeon.IsActive(serverTime))
				{
					// Each active dungeon is inserted at index 0, so active dungeons come before
					// all campaigns, and among them later ones in the source list end up first.
					dungeons.Insert(0, new SpecialDungeonData(dungeon));
				}
			}
		}

		specialDungeonScrollList.Init(dungeons, OnSpecialDungeonSelected);

		// The first entry, which is an active dungeon when any is active, is selected at once so
		// the stage list is filled on open.
		if (dungeons.Count > 0)
		{
			OnSpecialDungeonSelected(dungeons[0]);
		}
	}

	private void OnSpecialDungeonSelected(SpecialDungeonData specialDungeonData)
	{
		if (specialDungeonData.campaignEntry != null)
		{
			CampaignEntry campaignEntry = specialDungeonData.campaignEntry;
			// A campaign whose day check fails leaves the stage list as it was and also skips the
			// selection highlight below.
			if (!campaignEntry.ValidateDay())
			{
				return;
			}

			specialDungeonStageScrollList.ResetScroll();
			specialDungeonStageScrollList.Init(MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntriesByCampaignIdAndDifficulty(campaignEntry.Id, SinglePlayerDifficulty.Normal).ConvertAll(x => new SpecialDungeonStageData(x)), OnSpecialDungeonStageClicked);
		}
		else if (specialDungeonData.dungeonData != null)
		{
			specialDungeonStageScrollList.ResetScroll();
			specialDungeonStageScrollList.Init(new List<DungeonStageData>(specialDungeonData.dungeonData.Stages).ConvertAll(x => new SpecialDungeonStageData(x)), OnSpecialDungeonStageClicked);
		}

		for (int i = 0; i < specialDungeonScrollList.Items.Count; i++)
		{
			// Matching compares object references, so only the exact data instance passed in is
			// highlighted.
			specialDungeonScrollList.Items[i].SetSelected((object)specialDungeonScrollList.Items[i].DataItem == (object)specialDungeonData);
		}
	}

	private void OnSpecialDungeonStageClicked(SpecialDungeonStageData specialDungeon)
	{
		if (specialDungeon.singlePlayerEntry != null)
		{
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoPartySelector", new BattleConfigurationParameters(specialDungeon.singlePlayerEntry));
		}
		else if (specialDungeon.dungeonStageData != null)
		{
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoPartySelector", new BattleConfigurationParameters(specialDungeon.dungeonStageData));
		}
	}

	private void OnCloseButton()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("back", (GUI3DTransitionManager.OnTransitionExecEnd)null, false, (GUI3DScreenParameters)null);
	}
}
