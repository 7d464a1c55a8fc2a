using System.Collections;
using UnityEngine;

/// <summary>
/// Defines a rewards tier when transmuting hero scrolls.
/// </summary>
public class TransmutationPrizeEntry : MasterListEntry
{
	/// <summary>
	/// The prize tier.
	/// </summary>
	public int Tier;

	/// <summary>
	/// Defines the prize type: 0 = Hero scrolls. 1 = Heroes avatars.
	/// </summary>
	public int PrizeType;

	/// <summary>
	/// The minimal hero's level from that give the prize.
	/// </summary>
	public int PrizeMinLevel;

	/// <summary>
	/// The maximal hero's level from that give the prize.
	/// </summary>
	public int PrizeMaxLevel;

	#region IMasterListEntry implementation

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);

		// All four values default to zero when the column is missing, which reads as PrizeType 0
		// and a level range of 0 to 0.
		this.Tier = MiniJSONUtils.GetInt32(ht, "Tier", 0 );
		// Read as a raw int, so a value other than 0 or 1 is kept as it stands.
		this.PrizeType = MiniJSONUtils.GetInt32(ht, "PrizeType", 0 );
		this.PrizeMinLevel = MiniJSONUtils.GetInt32(ht, "PrizeMinLevel", 0 );
		this.PrizeMaxLevel = MiniJSONUtils.GetInt32(ht, "PrizeMaxLevel", 0 );
	}

	#endregion
}
