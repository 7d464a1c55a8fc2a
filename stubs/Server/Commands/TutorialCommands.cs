// Stands in for the game server: the tutorial's progress, kept so that a later login resumes it.
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// A tutorial is a run of tutorialSteps rows (TutorialId, Step from 0); setting a step that has
	/// no row finishes the tutorial, as the client does.
	/// </summary>
	public static class TutorialCommands
	{
		public static void Register(CommandRegistry commands)
		{
			commands.Add("start_tutorial", StartTutorial);
			commands.Add("next_tutorial_step", NextTutorialStep);
			commands.Add("skip_tutorial", SkipTutorial);
			commands.Add("tutorial_report_step", ReportTutorialStep);
		}

		private static void StartTutorial(CommandContext context)
		{
			string tutorialId = context.GetString("tutorialId");
			if (tutorialId.Length == 0)
				CommandContext.Refuse("No tutorial id");
			SetTutorialStep(context, tutorialId, 0);
		}

		private static void NextTutorialStep(CommandContext context)
		{
			JsonObject player = context.Account.Player;
			string tutorialId = Json.GetString(player, "activeTutorialId", string.Empty);
			if (tutorialId.Length == 0)
				CommandContext.Refuse("No active tutorial");
			SetTutorialStep(context, tutorialId, Json.GetInt(player, "activeTutorialStep", 0) + 1);
		}

		private static void SkipTutorial(CommandContext context)
		{
			if (Json.GetString(context.Account.Player, "activeTutorialId", string.Empty).Length == 0)
				CommandContext.Refuse("No active tutorial");
			FinishActiveTutorial(context);
		}

		/// <summary>
		/// Reported steps are only acknowledged.
		/// </summary>
		private static void ReportTutorialStep(CommandContext context)
		{
		}

		private static void SetTutorialStep(CommandContext context, string tutorialId, int step)
		{
			JsonObject player = context.Account.Player;
			player["activeTutorialId"] = tutorialId;
			player["activeTutorialStep"] = step;
			if (!HasStep(context.Data, tutorialId, step))
				FinishActiveTutorial(context);
		}

		public static bool HasStep(MasterData data, string tutorialId, int step)
		{
			foreach (JsonObject row in data.Rows("tutorialSteps"))
			{
				if (Json.GetString(row, "TutorialId", null) == tutorialId && Json.GetInt(row, "Step", -1) == step)
					return true;
			}
			return false;
		}

		private static void FinishActiveTutorial(CommandContext context)
		{
			JsonObject player = context.Account.Player;
			string tutorialId = Json.GetString(player, "activeTutorialId", string.Empty);
			JsonArray finished = Json.GetArray(player, "finishedTutorialIds");
			if (finished == null)
			{
				finished = new JsonArray();
				player["finishedTutorialIds"] = finished;
			}
			bool already = false;
			foreach (JsonNode id in finished)
			{
				if (id != null && id.GetValue<string>() == tutorialId)
					already = true;
			}
			if (!already)
				finished.Add(tutorialId);
			// The first time the tutorial the first-time offer waits for is finished, the offer's timer starts.
			if (!already && tutorialId == Json.GetString(context.Data.GetRow("gameConstants", "firstTimeOfferRequiredTutorial"), "Value", "TutorialStart"))
			{
				player["firstTutorialFinishedTime"] = context.Now;
				player["firstTimeOfferStartedTimer"] = context.Now;
			}
			player["activeTutorialId"] = string.Empty;
		}
	}
}
