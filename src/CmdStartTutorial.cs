/*
 * Starts a tutorial locally, sends its id with the server time, and then runs whichever step
 * StartTutorial left active.
 */
using UnityEngine;

public class CmdStartTutorial : GameServerCommand {
	
	public CmdStartTutorial(string tutorialId, int serverTime) : base("start_tutorial") {
		Parameters.Add("serverTime", serverTime);
		Parameters.Add("tutorialId", tutorialId);

		GameData.Instance.PlayerData.StartTutorial(tutorialId, serverTime, GameData.Instance.PlayerData.SquadData);
		
		// This lookup reads the active tutorial id and step after StartTutorial has run, so the
		// order matters. If no entry is found, nothing runs.
		TutorialStepEntry tutorialStepEntry = MasterList<TutorialStepMasterList, TutorialStepEntry>.Instance.GetEntryByIdAndStep(GameData.Instance.PlayerData.ActiveTutorialId, GameData.Instance.PlayerData.ActiveTutorialStep);
		if(tutorialStepEntry != null) {
			MonoBehaviorSingleton<TutorialManager>.Instance.ExecuteTutorial(tutorialStepEntry);
		}
	}
}
