/*
 * Parses a battle result from JSON into direct rewards, per-hero XP, prizes and level-up data.
 * Each GetTotalWon method adds the direct amount to every prize of the matching PrizeType, giving
 * one figure per currency.
 */
using System.Collections;
using System.Collections.Generic;

public class UpdateBattleDataResultResponse
	{
		public int wonGold;
		public int wonGems;
		public int wonEnergy;
		public int wonPlayerXp;
		public UpdateBattleDataResultResponseWonHeroXp[] wonXpByHero;
		public int honorPointsDelta;
		public int wonGuildCurrency;
		public PrizeData[] prizes;
		public PlayerLevelUpData[] playerLevelUps;
		public PrizeData unlockedPrize;
		public bool refillEnergy;

		public UpdateBattleDataResultResponse()
		{
		}

		/// <summary>
		/// Requires prizes to be non-null, and the bare constructor leaves it null. Example:
		/// wonGold 100 with Gold prizes of 50 and 20 and a Gems prize of 5 returns 170.
		/// </summary>
		public int GetTotalWonGold()
		{
			int total = this.wonGold;
			for (int i = 0; i < this.prizes.Length; i++)
			{
				if (this.prizes[i].PrizeType == PrizeType.Gold)
				{
					total += this.prizes[i].Amount;
				}
			}
		    return total;
		}

		/// <summary>
		/// Same accumulation as GetTotalWonGold, but counting only PrizeType.Gems prizes.
		/// </summary>
		public int GetTotalWonGems()
		{
			int total = this.wonGems;
			for (int i = 0; i < this.prizes.Length; i++)
			{
				if (this.prizes[i].PrizeType == PrizeType.Gems)
				{
					total += this.prizes[i].Amount;
				}
			}

            return total;
		}

		public int GetTotalWonEnergy()
		{
			int total = this.wonEnergy;
			for (int i = 0; i < this.prizes.Length; i++)
			{
				if (this.prizes[i].PrizeType == PrizeType.Energy)
				{
					total += this.prizes[i].Amount;
				}
			}

            return total;
		}

		/// <summary>
		/// Non-Hashtable input gives null. Missing list keys default to an empty ArrayList,
		/// unlockedPrize is read with a null default, and refillEnergy defaults to false.
		/// </summary>
		public static UpdateBattleDataResultResponse FromJson(object jsonObj)
		{
			if (!(jsonObj is Hashtable))
			{
				return null;
			}
			Hashtable hashtable = (Hashtable)jsonObj;
			return new UpdateBattleDataResultResponse
			{
				wonGold = MiniJSONUtils.GetInt32(hashtable, "wonGold", 0),
				wonGems = MiniJSONUtils.GetInt32(hashtable, "wonGems", 0),
				wonEnergy = MiniJSONUtils.GetInt32(hashtable, "wonEnergy", 0),
				wonPlayerXp = MiniJSONUtils.GetInt32(hashtable, "wonPlayerXp", 0),
				wonXpByHero = UpdateBattleDataResultResponseWonHeroXp.FromJsonArray(MiniJSONUtils.GetArrayList(hashtable, "wonXpByHero", new ArrayList())).ToArray(),
				honorPointsDelta = MiniJSONUtils.GetInt32(hashtable, "honorPointsDelta", 0),
				wonGuildCurrency = MiniJSONUtils.GetInt32(hashtable, "wonGuildCurrency", 0),
				prizes = PrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(hashtable, "prizes", new ArrayList())).ToArray(),
				playerLevelUps = PlayerLevelUpData.FromJsonArray(MiniJSONUtils.GetArrayList(hashtable, "playerLevelUps", new ArrayList())).ToArray(),
				unlockedPrize = PrizeData.FromJson(MiniJSONUtils.GetJson(hashtable, "unlockedPrize", null)),
				refillEnergy = MiniJSONUtils.GetBool(hashtable, "refillEnergy", false)
			};
		}
	}

	public class UpdateBattleDataResultResponseWonHeroXp
	{
		public int heroId;
		public int wonXp;

		public UpdateBattleDataResultResponseWonHeroXp()
		{
		}

		public static UpdateBattleDataResultResponseWonHeroXp FromJson(object jsonObj)
		{
			if (!(jsonObj is Hashtable))
			{
				return null;
			}
			Hashtable hashtable = (Hashtable)jsonObj;
			return new UpdateBattleDataResultResponseWonHeroXp
			{
				heroId = MiniJSONUtils.GetInt32(hashtable, "heroId", 0),
				wonXp = MiniJSONUtils.GetInt32(hashtable, "wonXp", 0)
			};
		}

		/// <summary>
		/// Elements that are not JSON objects make FromJson return null and are dropped. The result
		/// can be shorter than the input but never contains nulls.
		/// </summary>
		public static List<UpdateBattleDataResultResponseWonHeroXp> FromJsonArray(ArrayList jsonArray)
		{
			List<UpdateBattleDataResultResponseWonHeroXp> list = new List<UpdateBattleDataResultResponseWonHeroXp>();
			foreach (object jsonObj in jsonArray)
			{
				UpdateBattleDataResultResponseWonHeroXp updateBattleDataResultResponseWonHeroXp = UpdateBattleDataResultResponseWonHeroXp.FromJson(jsonObj);
				if (updateBattleDataResultResponseWonHeroXp != null)
				{
					list.Add(updateBattleDataResultResponseWonHeroXp);
				}
			}
			return list;
		}
	}
