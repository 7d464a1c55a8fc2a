/*
 * Holds a hero prize definition: an avatar id with level and quality ranges. It is read from a
 * JSON hashtable and written back by ToJson under the same keys, so the five prize fields survive
 * a round trip.
 */
using System.Collections;

using Extensions;

public class ServerHeroPrizeEntry : MasterListEntry
{
	public string AvatarId;
	public int PrizeMinLevel;
	public int PrizeMaxLevel;
	public int PrizeMinQuality;
	public int PrizeMaxQuality;

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);

		this.AvatarId = MiniJSONUtils.GetString(ht, "AvatarId", string.Empty);
		this.PrizeMinLevel = MiniJSONUtils.GetInt32(ht, "PrizeMinLevel", 0);
		this.PrizeMaxLevel = MiniJSONUtils.GetInt32(ht, "PrizeMaxLevel", 0);
		this.PrizeMinQuality = MiniJSONUtils.GetInt32(ht, "PrizeMinQuality", 0);
		this.PrizeMaxQuality = MiniJSONUtils.GetInt32(ht, "PrizeMaxQuality", 0);
	}

	public Hashtable ToJson()
	{
		// Only the prize fields are emitted; the base entry's Id is not written here.
		Hashtable ht = new Hashtable();

		MiniJSONUtils.SetString(ht, "AvatarId", this.AvatarId);
		MiniJSONUtils.SetInt32(ht, "PrizeMinLevel", this.PrizeMinLevel);
		MiniJSONUtils.SetInt32(ht, "PrizeMaxLevel", this.PrizeMaxLevel);
		MiniJSONUtils.SetInt32(ht, "PrizeMinQuality", this.PrizeMinQuality);
		MiniJSONUtils.SetInt32(ht, "PrizeMaxQuality", this.PrizeMaxQuality);

		return ht;
	}
}
