/*
 * Sends the chosen defense heroes to the server as their ids joined with commas. Local data is not
 * changed.
 */
using UnityEngine;

public class CmdUpdatePlayerDefense : GameServerCommand {
	
	public CmdUpdatePlayerDefense(HeroData[] defenseHeroes, int serverTime) : base("set_defense_squad") {
		Parameters.Add("heroIds", StringUtil.JoinIntArray(new System.Collections.Generic.List<HeroData>(defenseHeroes).ConvertAll(x => x.Id), ","));
		Parameters.Add("serverTime", serverTime);
	}
}
