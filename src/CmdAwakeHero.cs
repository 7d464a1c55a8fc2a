/*
 * Requests a hero awakening and applies it to local player data in the constructor, before any
 * server reply. The reply is only checked for a matching avatar id.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmdAwakeHero : GameServerCommand {
	private HeroData clientHero;
	
	public CmdAwakeHero(HeroData heroToAwake) : base("hero_awake") {
		Parameters.Add("heroId", heroToAwake.Id);

		GameData.Instance.PlayerData.AwakeHero(heroToAwake);
		clientHero = heroToAwake;
	}

	protected override object OnResponseOk(Dictionary<string, object> responseParameters) {
		HeroData heroFromServer = HeroData.FromJson(MiniJSON.jsonDecode((string) responseParameters["data"]));
		if(heroFromServer.AvatarId != clientHero.AvatarId) {
			Debug.LogError(string.Format("CmdAwakeHero: Inconsistent hero avatar id. Client avatar id {0} - Server avatar id {1}", clientHero.AvatarId, heroFromServer.AvatarId));
		}
		// The local hero is returned even when the avatar ids differ, so the server copy never
		// replaces it.
		return clientHero;
	}
}
