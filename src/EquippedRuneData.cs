/*
 * Pairs a slot number with a rune id and builds such pairs from parsed JSON. FromJsonArray hands
 * each ArrayList element to FromJson and keeps only the non-null results, so null elements drop
 * out and the rest keep their order.
 */
using System.Collections;
using System.Collections.Generic;
using TurnBattleSimulation;
using UnityEngine;

public class EquippedRuneData {
    public int slot;
    public int runeId;

    public EquippedRuneData(int slot, int runeId) {
        this.slot = slot;
        this.runeId = runeId;
    }

    public static EquippedRuneData FromJson(object jsonObj) {
        if (jsonObj == null) return null;
        Hashtable ht = (Hashtable)jsonObj;
        return new EquippedRuneData(MiniJSONUtils.GetInt32(ht, "slot", 0), MiniJSONUtils.GetInt32(ht, "runeId", 0));
    }

    public static List<EquippedRuneData> FromJsonArray(object jsonObj) {
        // Anything other than an ArrayList yields null rather than an empty list.
        if (!(jsonObj is ArrayList)) {
            return null;
        }
        ArrayList ht = (ArrayList) jsonObj;
        List<EquippedRuneData> equippedRunes = new List<EquippedRuneData>();
        for (int i = 0; i < ht.Count; i++) {
            EquippedRuneData entry = FromJson(ht[i]);
            if (entry != null) {
                equippedRunes.Add(entry);
            }
        }
        return equippedRunes;
    }
}
