/*
 * Reports a tutorial step number to the server, with a flag for whether it is the final step, and
 * changes no local state.
 */
using UnityEngine;

public class CmdReportTutorialStep : GameServerCommand {
	
	public CmdReportTutorialStep(string tutorialId, int stepNumber, bool stepFinal) : base("tutorial_report_step") {
		Parameters.Add("tutorialId", tutorialId);
		Parameters.Add("stepNumber", stepNumber);
		
		Parameters.Add("stepFinal", stepFinal);
	}
	
}
