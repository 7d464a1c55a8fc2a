/*
 * Sends transmutation offers to the server as a JSON-encoded array and applies the same offers
 * locally. TransmutationOffer holds one offer's type, id and amount. It serializes to a Hashtable
 * with the keys OfferId, OfferAmount and OfferType, with the type written as its integer value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TransmutationOffer {
	public TransmutationOfferType offerType;
	public string offerId;
	public int offerAmount;

	public TransmutationOffer() {}

	public TransmutationOffer(TransmutationOfferType offerType, string offerId, int offerAmount) {
		this.offerType = offerType;
		this.offerId = offerId;
		this.offerAmount = offerAmount;
	}

	public Hashtable ToJson() {
		Hashtable hashTable = new Hashtable();
		MiniJSONUtils.SetString(hashTable, "OfferId", offerId);
		MiniJSONUtils.SetInt32(hashTable, "OfferAmount", offerAmount);
		MiniJSONUtils.SetInt32(hashTable, "OfferType", (int) offerType);
		return hashTable;
	}

	/// <summary>
	/// The array keeps the list's order, and an empty list gives an empty array.
	/// </summary>
	public static ArrayList ToJsonArray(List<TransmutationOffer> array) {
		ArrayList arrayList = new ArrayList();
		foreach(TransmutationOffer offer in array) {
			arrayList.Add(offer.ToJson());
		}
		return arrayList;
	}

}

public class CmdTransmutationOffer : GameServerCommand {

	public CmdTransmutationOffer(int serverTime, List<TransmutationOffer> offerRequests) : base("transmutation_offer") {
		Parameters.Add("serverTime", serverTime);
		Parameters.Add("offerRequests", MiniJSON.jsonEncode(TransmutationOffer.ToJsonArray(offerRequests)));
		GameData.Instance.PlayerData.TransmutationOffer(offerRequests);
	}

}
