/*
 * Holds one prize record sent by the server and converts it between MiniJSON structures and typed
 * fields. FromJson reads a Hashtable into the public fields and fills missing keys with defaults,
 * and FromJsonArray applies it to each element of an ArrayList. ToJson and ToJsonArray write the
 * same keys back. GetNiceDescription turns the type, amount and id into display text. The two
 * Get...PrizeEntry methods prefer an entry embedded in the JSON and otherwise look one up in a
 * master list by PrizeId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerPrizeData {
	public ServerPrizeType PrizeType;
	public string PrizeId;
	public int PrizeAmount;
	public int PrizeMinAmount;
	public int PrizeMaxAmount;
	public ServerHeroPrizeEntry heroEntry;
	public ServerRunePrizeEntry runeEntry;
	
	public ServerPrizeData() {
	}

	/// <summary>
	/// Counted currencies give "+&lt;amount&gt; &lt;label&gt;", so Gold with PrizeAmount 250 gives
	/// "+250 Gold". Boost, Scroll and LuckyStone always show "+1" and ignore PrizeAmount. Hero,
	/// Rune and any type not listed return an empty string.
	/// </summary>
	public string GetNiceDescription() {
		string descriptionText = string.Empty;
		switch (PrizeType) {
		case ServerPrizeType.Gold:
			descriptionText = "+" + PrizeAmount + " Gold";
			break;

		case ServerPrizeType.Gems:
			descriptionText = "+" + PrizeAmount + " Gems";
			break;

		case ServerPrizeType.XP:
			descriptionText = "+" + PrizeAmount + " XP";
			break;
			
		case ServerPrizeType.Energy:
			descriptionText = "+" + PrizeAmount + " Energy";
			break;

		case ServerPrizeType.MultiplayerEnergy:
			descriptionText = "+" + PrizeAmount + " Multiplayer Energy";
			break;

		case ServerPrizeType.Boost:
			descriptionText = "+1 " + PrizeId + " Boost";
			break;

		case ServerPrizeType.Resource:
			descriptionText = "+" + PrizeAmount + " " + PrizeId + " Resources";
			break;

		case ServerPrizeType.Hero:
			break;

		case ServerPrizeType.Rune:
			break;

	    case ServerPrizeType.Scroll:
		        descriptionText = "+1 " + PrizeId;
		        break;
		case ServerPrizeType.LuckyStone:
			descriptionText = "+1 " + PrizeId;
			break;

		}
		return descriptionText;
	}

	/// <summary>
	/// Returns null when the input is not an ArrayList. Elements that are not Hashtables are
	/// dropped, so an empty or all-invalid list yields an empty array.
	/// </summary>
	public static ServerPrizeData[] FromJsonArray(object jsonObj) {
		if (!(jsonObj is ArrayList)) {
			return null;
		}
		ArrayList prizeDeltaArray = (ArrayList) jsonObj;
		List<ServerPrizeData> prizes = new List<ServerPrizeData>();
		for (int i = 0; i < prizeDeltaArray.Count; i++) {
			ServerPrizeData delta = FromJson(prizeDeltaArray[i]);
			if (delta != null) {
				prizes.Add(delta);
			}
		}
		return prizes.ToArray();
	}

	public static ServerPrizeData FromJson(object jsonObj) {
		if (!(jsonObj is Hashtable)) {
			return null;
		}
		Hashtable prizeData = (Hashtable) jsonObj;

		ServerPrizeData delta = new ServerPrizeData();
		delta.PrizeType = (ServerPrizeType)MiniJSONUtils.GetInt32(prizeData, "PrizeType", 0);
		delta.PrizeId = MiniJSONUtils.GetString(prizeData, "PrizeId", string.Empty);
		delta.PrizeAmount = MiniJSONUtils.GetInt32(prizeData, "PrizeAmount", 0);
		delta.PrizeMinAmount = MiniJSONUtils.GetInt32(prizeData, "PrizeMinAmount", 0);
		delta.PrizeMaxAmount = MiniJSONUtils.GetInt32(prizeData, "PrizeMaxAmount", 0);
		// When no fixed amount is sent but a range is, the amount falls back to the minimum:
		// amount 0, min 10, max 20 gives 10. With min 0 and max 20 it stays 0.
		if (delta.PrizeAmount == 0) {
			if (delta.PrizeMinAmount != 0 || delta.PrizeMaxAmount != 0) {
				delta.PrizeAmount = delta.PrizeMinAmount;
			}
		}

		// The entry object is created only when the key is present, so heroEntry and runeEntry
		// stay null otherwise.
		if (MiniJSONUtils.GetJson(prizeData, "heroEntry", null) != null) {
			delta.heroEntry = new ServerHeroPrizeEntry();
			delta.heroEntry.InitFromJson(MiniJSONUtils.GetJson(prizeData, "heroEntry", null));
		}
		if (MiniJSONUtils.GetJson(prizeData, "runeEntry", null) != null) {
			delta.runeEntry = new ServerRunePrizeEntry();
			delta.runeEntry.InitFromJson(MiniJSONUtils.GetJson(prizeData, "runeEntry", null));
		}

		return delta;
	}
	
	public Hashtable ToJson() {
		Hashtable json = new Hashtable();
		MiniJSONUtils.SetInt32(json, "PrizeType", (int) PrizeType);
		MiniJSONUtils.SetString(json, "PrizeId", PrizeId);
		MiniJSONUtils.SetInt32(json, "PrizeAmount", PrizeAmount);
		MiniJSONUtils.SetInt32(json, "PrizeMinAmount", PrizeMinAmount);
		MiniJSONUtils.SetInt32(json, "PrizeMaxAmount", PrizeMaxAmount);
		// Entries are written only when set, which matches how FromJson reads them back.
		if (heroEntry != null) {
			MiniJSONUtils.SetJson(json, "heroEntry", heroEntry.ToJson());
		}
		if (runeEntry != null) {
			MiniJSONUtils.SetJson(json, "runeEntry", runeEntry.ToJson());
		}
		return json;
	}
	
	public static ArrayList ToJsonArray(ServerPrizeData[] array) {
		ArrayList jsonArray = new ArrayList();
		// Neither the array nor any element in it may be null.
		foreach(ServerPrizeData delta in array) {
			jsonArray.Add(delta.ToJson());
		}
		return jsonArray;
	}

	/// <summary>
	/// An entry embedded in the prize JSON takes precedence; otherwise PrizeId is the master list
	/// key.
	/// </summary>
	public ServerHeroPrizeEntry GetServerHeroPrizeEntry() {
		if (heroEntry != null) {
			return heroEntry;
		}
		return MasterList<ServerHeroPrizeMasterList, ServerHeroPrizeEntry>.Instance.GetEntryById(PrizeId);
	}

	public ServerRunePrizeEntry GetServerRunePrizeEntry() {
		if (runeEntry != null) {
			return runeEntry;
		}
		return MasterList<ServerRunePrizeMasterList, ServerRunePrizeEntry>.Instance.GetEntryById(PrizeId);
	}
}
