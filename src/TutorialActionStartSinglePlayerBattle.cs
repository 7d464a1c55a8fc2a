/*
 * Tutorial action that starts the single-player battle named by its id attribute.
 * ValidateParameters rejects an id missing from the single-player master list. Start builds the
 * team from the squad's first heroes and passes a callback to battle creation, which plays the
 * battle only if creation succeeded.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

[XmlTypeAttribute("StartSinglePlayerBattle")]
public class TutorialActionStartSinglePlayerBattle : TutorialAction
{
	[XmlAttributeAttribute("id")]
	public string				singlePlayerId;
	
	public TutorialActionStartSinglePlayerBattle() : base()
	{
	}
	
	public override bool ValidateParameters()
	{
		if (MasterList<SinglePlayerMasterList,SinglePlayerEntry>.Instance.GetEntryById(singlePlayerId) == null)
		{
			return false;
		}
		
		return true;
	}
	
	public override void Start()
	{
		SinglePlayerEntry			entry = MasterList<SinglePlayerMasterList,SinglePlayerEntry>.Instance.GetEntryById(singlePlayerId);
		List<HeroData>				heroes = new List<HeroData>();
		// Takes heroes in squad order; for example, a PlayerHeroes of 3 takes the squad heroes at
		// indices 0, 1 and 2.
		for (int i = 0; i < entry.PlayerHeroes; ++i)
		{
			heroes.Add(GameData.Instance.PlayerData.SquadData.Heroes[i]);
		}
		GameBattleModeFactory.CreateSinglePlayerBattle(entry, heroes, null, false, OnTutorialBattleCreated);
	}
	
	/// <summary>
	/// Plays the battle only when creation succeeded.
	/// </summary>
	private void OnTutorialBattleCreated(bool res, GameBattleMode battleMode)
	{
		if (!res)
		{
			return;
		}
		GameLogic.Instance.PlayBattleMode(battleMode, true);
	}
}
