// Stands in for the game's servers: one player's account as the servers know it.
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// Player holds the player's data as the server last set it (the start file, then the server's
	/// own changes: names, heroes it gave, tutorial state, battle rewards). The client's own changes
	/// to its player are not sent here.
	/// </summary>
	public class Account
	{
		public string PlayerId;
		public string AccountToken;
		public string GameServerToken;
		public string AliasType;
		public string AliasId;
		public string ShardId;
		public string Cookie = string.Empty;
		public JsonObject Player;

		public JsonObject Squad
		{
			get
			{
				JsonObject squad = Json.GetObject(Player, "squadData");
				if (squad == null)
				{
					squad = new JsonObject();
					Player["squadData"] = squad;
				}
				return squad;
			}
		}

		public JsonArray Heroes
		{
			get
			{
				JsonArray heroes = Json.GetArray(Squad, "heroes");
				if (heroes == null)
				{
					heroes = new JsonArray();
					Squad["heroes"] = heroes;
				}
				return heroes;
			}
		}

		public string Name
		{
			get { return Json.GetString(Squad, "name", string.Empty); }
		}

		public string PortraitId
		{
			get { return Json.GetString(Squad, "portraitId", string.Empty); }
		}

		public JsonObject GetHero(int heroId)
		{
			foreach (JsonNode hero in Heroes)
			{
				if (hero is JsonObject && Json.GetInt((JsonObject)hero, "id", -1) == heroId)
					return (JsonObject)hero;
			}
			return null;
		}
	}
}
