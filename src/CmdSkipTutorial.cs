/*
 * Asks the server to skip the tutorial without changing local state. A successful reply raises a
 * restart-type error naming the active tutorial and returns the raw reply parameters.
 */
using UnityEngine;

public class CmdSkipTutorial : GameServerCommand {
	
	public CmdSkipTutorial(int serverTime) : base("skip_tutorial") {
		Parameters.Add("serverTime", serverTime);
		registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
	}

	protected override object OnResponseOk(System.Collections.Generic.Dictionary<string, object>  responseParameters) {
		// Handled in non offline prod
		
		MonoBehaviorSingleton<GameServer>.Instance.SetError("Skipping tutorial " + GameData.Instance.PlayerData.ActiveTutorialId + ", restarting game!", GameServerErrorType.Restart);
		
		return responseParameters;
	}
}
