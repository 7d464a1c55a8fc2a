/*
 * Static helpers, each constructing one battle mode type, starting its creation and returning it
 * at once. A server-backed mode may still be waiting when returned, and the callback later
 * receives that same object along with the success flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameBattleModeFactory
{
  public static GameBattleMode CreateMultiplayerBattle(string opponentId, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, Action<bool, GameBattleMode> onBattleCreatedCallback) {
    GameBattleModeMultiplayer battleMode = new GameBattleModeMultiplayer();
    battleMode.Create( opponentId, playerHeroes, friendHero, useGuildHelpHero,onBattleCreatedCallback );
    return battleMode;
  }
  
  public static GameBattleMode CreateSinglePlayerBattle(SinglePlayerEntry singlePlayer, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, Action<bool, GameBattleMode> onBattleCreatedCallback)
	{
		GameBattleModeSinglePlayer battleMode = new GameBattleModeSinglePlayer();
		battleMode.Create( singlePlayer, playerHeroes, friendHero, useGuildHelpHero, onBattleCreatedCallback );
		return battleMode;
	}

	public static GameBattleMode CreateDungeonBattle( DungeonStageData dungeonStage, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, Action<bool, GameBattleMode> onBattleCreatedCallback )
	{
		GameBattleModeDungeon battleMode = new GameBattleModeDungeon();
		battleMode.Create( dungeonStage, playerHeroes, friendHero, useGuildHelpHero, onBattleCreatedCallback );
		return battleMode;
	}

	/// <summary>
	/// The dummy mode completes creation synchronously, so its callback runs before this method
	/// returns.
	/// </summary>
	public static GameBattleMode CreateDummyBattle( List<List<HeroData>> enemyHeroesWaves, List<HeroData> playerHeroes, Action<bool, GameBattleMode> onBattleCreatedCallback )
	{
		GameBattleModeDummy battleMode = new GameBattleModeDummy();
		battleMode.Create( enemyHeroesWaves, playerHeroes, onBattleCreatedCallback );
		return battleMode;
	}
}
