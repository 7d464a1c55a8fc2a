// Stands in for the game server: what it keeps of the PvP arena (the week, the defense squads, the battles).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public class PvpState
	{
		/// <summary>
		/// The running week (Id, StartTime, EndTime); null until it is first asked for.
		/// </summary>
		public JsonObject Week;

		/// <summary>
		/// The heroes each player set to defend; a player who set none defends with the first
		/// heroes of the squad.
		/// </summary>
		public readonly Dictionary<string, List<int>> DefenseHeroIds = new Dictionary<string, List<int>>();

		/// <summary>
		/// The opponents last offered to each player: offered again until the player fights or
		/// pays for a new search.
		/// </summary>
		public readonly Dictionary<string, List<string>> OfferedOpponentIds = new Dictionary<string, List<string>>();

		/// <summary>
		/// Every multiplayer battle's data (the client's MultiplayerBattleData keys), oldest first;
		/// a finished battle has its result.
		/// </summary>
		public readonly List<JsonObject> Battles = new List<JsonObject>();
	}
}
