// Stands in for the game's servers: a battle the game server created, kept until its result comes in.
using System.Collections.Generic;

namespace StandInServer
{
	public class Battle
	{
		public string BattleId;
		public string PlayerId;
		/// <summary>
		/// The command that created it, so a result is accepted only by the matching update command.
		/// </summary>
		public string CreatedBy;
		public string SinglePlayerId;
		/// <summary>
		/// A dungeon battle's dungeon and stage (its place in the dungeon's Stages).
		/// </summary>
		public int DungeonId;
		public int StageNumber;
		/// <summary>
		/// A quest battle's quest and QuestDifficultyType.
		/// </summary>
		public string QuestId;
		public int QuestDifficulty;
		public int Seed;
		public int BattleTime;
		public List<int> HeroIds = new List<int>();
		public bool Finished;
	}
}
