/*
 * Advances the tutorial locally and at once starts the step that is then active. The server
 * request carries only the server time.
 */
using UnityEngine;

public class CmdNextTutorialStep : GameServerCommand {
	
	public CmdNextTutorialStep(int serverTime) : base("next_tutorial_step") {
		Parameters.Add("serverTime", serverTime);
		
		// Handled in offline prod, but also done in a call for online prod
		GameData.Instance.PlayerData.NextTutorialStep(serverTime, GameData.Instance.PlayerData.SquadData);
		
		// This lookup has to come after NextTutorialStep, because it reads the active tutorial id
		// and step once that call has run. If no entry matches, nothing is executed.
		TutorialStepEntry tutorialStepEntry = MasterList<TutorialStepMasterList, TutorialStepEntry>.Instance.GetEntryByIdAndStep(GameData.Instance.PlayerData.ActiveTutorialId, GameData.Instance.PlayerData.ActiveTutorialStep);
		if(tutorialStepEntry != null) {
			MonoBehaviorSingleton<TutorialManager>.Instance.ExecuteTutorial(tutorialStepEntry);
		}
	}
}
