using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The script a tutorial step runs, read from the tutorial scripts XML. Its steps run one after
/// another: a step holds back its actions until all its conditions hold. Triggers, on the script
/// of a tutorial's first step, say when that tutorial starts by itself.
/// </summary>
[XmlType("Script")]
public class TutorialScript
{
	/// <summary>
	/// The lists hold the TutorialCondition*/TutorialAction* elements by their XmlType names
	/// (TutorialScriptMasterList adds them to the serializer).
	/// </summary>
	public class Step
	{
		public List<TutorialCondition> Conditions = new List<TutorialCondition>();
		public List<TutorialAction> Actions = new List<TutorialAction>();
	}

	[XmlAttribute("id")]
	public string Id;

	public List<TutorialCondition> Triggers = new List<TutorialCondition>();

	[XmlElement("Step")]
	public List<Step> Steps = new List<Step>();

	/// <summary>
	/// A tutorial's report steps are numbered one after another across its steps: this script must
	/// report the numbers from..to-1 in order, and the last report of the tutorial's last step is
	/// the final one.
	/// </summary>
	public void ValidateReportTutorialSteps(int from, int to, bool isLast)
	{
		List<TutorialActionReportTutorialStep> reports = new List<TutorialActionReportTutorialStep>();
		foreach (Step step in Steps)
		{
			foreach (TutorialAction action in step.Actions)
			{
				if (action is TutorialActionReportTutorialStep)
				{
					reports.Add((TutorialActionReportTutorialStep)action);
				}
			}
		}

		if (reports.Count != to - from)
		{
			Debug.LogError(string.Format("Tutorial script '{0}' reports {1} steps, {2} expected", Id, reports.Count, to - from));
		}
		for (int i = 0; i < reports.Count; i++)
		{
			if (reports[i].TutorialStep != from + i)
			{
				Debug.LogError(string.Format("Tutorial script '{0}' reports step {1}, {2} expected", Id, reports[i].TutorialStep, from + i));
			}
			bool final = isLast && i == reports.Count - 1;
			if (reports[i].TutorialStepFinal != final)
			{
				Debug.LogError(string.Format("Tutorial script '{0}': report step {1} final should be {2}", Id, reports[i].TutorialStep, final));
			}
		}
	}
}
