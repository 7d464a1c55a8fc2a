/*
 * Runs a quest battle at a chosen difficulty through the server. Create stores the quest and
 * difficulty before the base Create calls OnCreateBattle, which sends them with the heroes and
 * flags. The reply routes to success or error, and simulation setup uses the base single phase.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

public class GameBattleModeQuest : GameBattleMode
{
	private QuestData questData;
	private QuestDifficultyType questDifficulty;

	protected override void OnInitFromBattleData()
	{
	}

	public void Create( QuestData questData, QuestDifficultyType questDifficulty, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, Action<bool, GameBattleMode> onBattleCreatedCallback )
	{
		this.questData = questData;
		this.questDifficulty = questDifficulty;
		Create( playerHeroes, friendHero, useGuildHelpHero, onBattleCreatedCallback );
	}

	protected override void OnCreateBattle()
	{
		this.waitingServer = true;
		MonoBehaviorSingleton<GameServer>.Instance.CreateQuestBattle( this.questData, this.questDifficulty, this.playerHeroes, this.friendHero, this.useGuildHelpHero, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnQuestBattleCreated );
	}

	private void OnQuestBattleCreated( bool res, QuestBattleData battleData )
	{
		this.waitingServer = false;

		if( res )
			OnCreateBattleOk( battleData );
		else
			OnCreateBattleError();
	}
	
	/// <summary>
	/// The reply returns to OnBattleResultUpdated, which clears the wait flag.
	/// </summary>
	protected override void OnUpdateBattleResult()
	{
		this.waitingServer = true;
		MonoBehaviorSingleton<GameServer>.Instance.UpdateQuestBattleResult( (QuestBattleData)this.BattleData, OnBattleResultUpdated, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() );
	}
}
