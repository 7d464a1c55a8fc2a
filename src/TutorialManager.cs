using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the script of the player's active tutorial step: one script step at a time, each holding
/// back its actions until its conditions hold. When the script is done it asks the server for the
/// next tutorial step, whose command runs that step here (or finishes the tutorial).
/// </summary>
public class TutorialManager : MonoBehaviorSingleton<TutorialManager>
{
	private TutorialStepEntry stepEntry;
	private TutorialScript script;
	private int scriptStep;
	private List<TutorialCondition> startedConditions = new List<TutorialCondition>();

	public bool IsActive
	{
		get
		{
			return stepEntry != null;
		}
	}

	/// <summary>
	/// A step with no script is passed over; a step whose script doesn't exist can't be played, so
	/// the tutorial is skipped (the server's skip restarts the game).
	/// </summary>
	public void ExecuteTutorial(TutorialStepEntry entry)
	{
		StopTutorial();

		if (string.IsNullOrEmpty(entry.ScriptId))
		{
			MonoBehaviorSingleton<GameServer>.Instance.NextTutorialStep(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
			return;
		}

		TutorialScript entryScript = TutorialScriptMasterList.Instance.GetScriptById(entry.ScriptId);
		if (entryScript == null)
		{
			Debug.LogError(string.Format("Tutorial '{0}' step {1}: no script '{2}', skipping the tutorial", entry.TutorialId, entry.Step, entry.ScriptId));
			GameData.Instance.PlayerData.StopActiveTutorial();
			MonoBehaviorSingleton<GameServer>.Instance.SkipTutorial(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
			return;
		}

		stepEntry = entry;
		script = entryScript;
		scriptStep = 0;
		// The first conditions start at once, so they hear an event dispatched right after this call.
		UpdateScript();
	}

	public void StopTutorial()
	{
		StopConditions();
		stepEntry = null;
		script = null;
	}

	/// <summary>
	/// With no tutorial going on, starts the first unfinished tutorial whose first step's script
	/// has triggers that all hold.
	/// </summary>
	public void ValidateTriggers()
	{
		if (IsActive || GameData.Instance.PlayerData.IsInTutorial)
		{
			return;
		}

		foreach (TutorialStepEntry firstStep in MasterList<TutorialStepMasterList, TutorialStepEntry>.Instance.GetFirstSteps())
		{
			if (GameData.Instance.PlayerData.IsTutorialFinished(firstStep.TutorialId) || string.IsNullOrEmpty(firstStep.ScriptId))
			{
				continue;
			}
			TutorialScript firstScript = TutorialScriptMasterList.Instance.GetScriptById(firstStep.ScriptId);
			if (firstScript == null || firstScript.Triggers.Count == 0 || !firstScript.Triggers.TrueForAll(x => x.Evaluate()))
			{
				continue;
			}
			MonoBehaviorSingleton<GameServer>.Instance.StartTutorial(firstStep.TutorialId, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
			return;
		}
	}

	private void Update()
	{
		if (IsActive)
		{
			UpdateScript();
		}
	}

	/// <summary>
	/// Starts the current script step's conditions as they validate; once all are started and
	/// hold, and all actions validate, runs the actions and moves on. After the last step, the
	/// next tutorial step is asked for.
	/// </summary>
	private void UpdateScript()
	{
		if (scriptStep < script.Steps.Count)
		{
			TutorialScript.Step step = script.Steps[scriptStep];
			foreach (TutorialCondition condition in step.Conditions)
			{
				if (!startedConditions.Contains(condition))
				{
					if (!condition.Validate())
					{
						return;
					}
					startedConditions.Add(condition);
					condition.Start();
				}
			}
			if (!step.Conditions.TrueForAll(x => x.Evaluate()) || !step.Actions.TrueForAll(x => x.Validate()))
			{
				return;
			}

			StopConditions();
			scriptStep++;
			TutorialScript running = script;
			foreach (TutorialAction action in step.Actions)
			{
				action.Start();
				// An action may have stopped or replaced the tutorial.
				if (script != running)
				{
					return;
				}
			}
		}

		if (scriptStep >= script.Steps.Count)
		{
			StopTutorial();
			MonoBehaviorSingleton<GameServer>.Instance.NextTutorialStep(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
		}
	}

	private void StopConditions()
	{
		foreach (TutorialCondition condition in startedConditions)
		{
			condition.Stop();
		}
		startedConditions.Clear();
	}
}
