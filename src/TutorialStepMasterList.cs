/*
 * Indexes tutorial steps by tutorial id and checks them against the tutorial scripts. OnInit
 * groups entries in load order, collects those whose Step is 0, logs steps that have a missing or
 * unknown ScriptId, and gives each script a contiguous range of report step numbers. The lookups
 * use the lists OnInit builds, and TutorialScriptMasterList must be loaded before OnInit runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialStepMasterList : MasterList<TutorialStepMasterList, TutorialStepEntry>
{
	public const string TUTORIAL_START = "TutorialStart";
	public const string TUTORIAL_MULTIPLAYER = "TutorialMultiplayer";
	public const string TUTORIAL_QUEST = "TutorialQuest";
	public const string TUTORIAL_RUNES = "TutorialGear";
	
	public TutorialStepMasterList()
		: base("tutorialSteps")
	{
	}

	private Dictionary<string, List<TutorialStepEntry>> stepsById;
	private List<TutorialStepEntry> firstSteps;

	public List<TutorialStepEntry> GetFirstSteps()
	{
		return firstSteps;
	}

	public TutorialStepEntry GetEntryByIdAndStep(string id, int step)
	{
		if (!String.IsNullOrEmpty(id) && stepsById.ContainsKey(id))
		{
			List<TutorialStepEntry> entries = stepsById[id];
			// The step is a position in the load-order list, not a match on entry.Step; a position
			// past the end returns null.
			if (step < entries.Count)
			{
				return entries[step];
			}
		}
		return null;
	}
	
	public TutorialStepEntry[] GetStepsById(string tutorialId)
	{
		if (stepsById.ContainsKey(tutorialId))
		{
			return stepsById[tutorialId].ToArray();
		}
		return new TutorialStepEntry[0];
	}
	
	public TutorialStepEntry GetLastEntryById(string id)
	{
		if (!String.IsNullOrEmpty(id) && stepsById.ContainsKey(id))
		{
			List<TutorialStepEntry> entries = stepsById[id];
			// A list is created only together with its first entry, so it is never empty.
			return entries[entries.Count - 1];
		}
		return null;
	}

	protected override void OnInit()
	{
		stepsById = new Dictionary<string, List<TutorialStepEntry>>();
		firstSteps = new List<TutorialStepEntry>();
		foreach (var entry in Entries)
		{
			if (String.IsNullOrEmpty(entry.ScriptId))
			{
				Debug.LogError(string.Format("Tutorial Step '{0}' has no ScriptId", entry.Id));
			}
			if (!String.IsNullOrEmpty(entry.ScriptId) && TutorialScriptMasterList.Instance.GetScriptById(entry.ScriptId) == null)
			{
				Debug.LogError(string.Format("Tutorial Step '{0}': No ScriptId with id '{1}' found", entry.Id, entry.ScriptId));
			}

			// Steps that logged script errors are still indexed.
			if (!stepsById.ContainsKey(entry.TutorialId))
			{
				stepsById.Add(entry.TutorialId, new List<TutorialStepEntry>());
			}
			stepsById[entry.TutorialId].Add(entry);

			if (entry.Step == 0)
			{
				firstSteps.Add(entry);
			}
		}

		//validate report step count
		foreach (var steps in stepsById)
		{
			int stepCounter = 0;
			foreach (var step in steps.Value)
			{
				if (String.IsNullOrEmpty(step.ScriptId))
				{
					continue;
				}
				TutorialScript script = TutorialScriptMasterList.Instance.GetScriptById(step.ScriptId);
				if (script == null)
				{
					continue;
				}
				// isLast goes by position in the whole list, so when the final entry has no valid
				// script, no script is told it is last.
				bool isLast = steps.Value.IndexOf(step) == (steps.Value.Count - 1);

				// For example, report counts 2 and then 3 give the ranges (0, 2) and (2, 5).
				// Skipped steps do not advance the counter.
				script.ValidateReportTutorialSteps(stepCounter, stepCounter + step.ReportStepsCount, isLast);
				stepCounter += step.ReportStepsCount;
			}
		}
	}
}
