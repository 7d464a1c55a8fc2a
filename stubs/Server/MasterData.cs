// Stands in for the game's servers: the master lists (data/masterlists/<name>.json) and the new player's start file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// Every list is read once at start; each is a JSON array of rows keyed by "Id".
	/// </summary>
	public class MasterData
	{
		private readonly Dictionary<string, JsonArray> lists = new Dictionary<string, JsonArray>();
		private readonly JsonObject newPlayer;

		public MasterData(string dataFolder)
		{
			string folder = Path.Combine(dataFolder, "masterlists");
			foreach (string file in Directory.GetFiles(folder, "*.json"))
			{
				JsonArray rows = Json.Parse(File.ReadAllText(file)) as JsonArray;
				if (rows == null)
					throw new InvalidDataException("Master list " + file + " is not a JSON array");
				lists[Path.GetFileNameWithoutExtension(file)] = rows;
			}

			string newPlayerFile = Path.Combine(dataFolder, "newPlayer.json");
			newPlayer = Json.Parse(File.ReadAllText(newPlayerFile)) as JsonObject;
			if (newPlayer == null)
				throw new InvalidDataException(newPlayerFile + " is not a JSON object");
		}

		/// <summary>
		/// Null for a list the server does not have.
		/// </summary>
		public JsonArray GetList(string name)
		{
			JsonArray rows;
			lists.TryGetValue(name, out rows);
			return rows;
		}

		public IEnumerable<JsonObject> Rows(string name)
		{
			JsonArray rows = GetList(name);
			if (rows == null)
				yield break;
			foreach (JsonNode row in rows)
			{
				if (row is JsonObject)
					yield return (JsonObject)row;
			}
		}

		public JsonObject GetRow(string name, string id)
		{
			foreach (JsonObject row in Rows(name))
			{
				if (Json.GetString(row, "Id", null) == id)
					return row;
			}
			return null;
		}

		/// <summary>
		/// A fresh copy of the new player's data. Its active tutorial is kept only when the
		/// tutorialSteps list has that tutorial's step.
		/// </summary>
		public JsonObject NewPlayer()
		{
			JsonObject player = (JsonObject)newPlayer.DeepClone();
			string tutorialId = Json.GetString(player, "activeTutorialId", string.Empty);
			if (tutorialId.Length > 0 && !TutorialCommands.HasStep(this, tutorialId, Json.GetInt(player, "activeTutorialStep", 0)))
				player["activeTutorialId"] = string.Empty;
			return player;
		}
	}
}
