/*
 * A value type pairing a gold cost with a gem cost.
 */
using UnityEngine;
using System.Text;
using System;

[Serializable]
public struct PriceData {
    public int Gold;
    public int Gems;

    public PriceData(int gold, int gems) {
        Gold = gold;
        Gems = gems;
    }

    /// <summary>
    /// Shows only one currency, and gems take priority: Gold 100 with Gems 5 gives "Gems x5", and
    /// both at zero give an empty string.
    /// </summary>
    public override string ToString() {
        StringBuilder sb = new StringBuilder(string.Empty);
        if (Gems > 0)
            sb.Append("Gems x" + Gems);
        else if (Gold > 0)
            sb.Append(" Gold x" + Gold);
        return sb.ToString();
    }

    public bool IsZero {
        get {
            return Gold == 0 && Gems == 0;
        }
    }
}
