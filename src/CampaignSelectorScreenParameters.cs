using UnityEngine;

/// <summary>
/// The parameters accepted by the Battle Select Screen.
/// </summary>
public class CampaignSelectorScreenParameters : GUI3DScreenParameters  {

	/// <summary>
	/// The target fields are optional. Which are set tells the screen what to open.
	/// </summary>
	public SinglePlayerEntry targetSinglePlayer;
	public SinglePlayerDifficulty targetSinglePlayerDifficulty;
	public bool targetArena;
	public DungeonData targetDungeon;
}
