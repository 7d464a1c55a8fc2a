/*
 * Holds a prefix stat's value range and modifier type; GetValue picks a point in that range by
 * percentage.
 */
using System.Collections;

public class RunePrefixStatEntry : MasterListEntry
{
    public string StatId;
    public int ValueMin;
    public int ValueMax;
    public RuneStatModifierType ModifierType;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        StatId = MiniJSONUtils.GetString(ht, "StatId", string.Empty);
        ModifierType = (RuneStatModifierType)MiniJSONUtils.GetInt32(ht, "ModifierType", 0);
        ValueMin = MiniJSONUtils.GetInt32(ht, "ValueMin", 0);
        ValueMax = MiniJSONUtils.GetInt32(ht, "ValueMax", 0);
    }

    public int GetValue(int valuePercentage)
    {
        // Multiplying before dividing keeps precision, but integer division still truncates: min
        // 5, max 20 and 50 percent give 5 + 750 / 100 = 12.
        return ValueMin + (ValueMax - ValueMin) * valuePercentage / 100;
    }
}
