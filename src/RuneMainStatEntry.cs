/*
 * Holds a rune main stat for a slot and quality, whose value grows linearly with rune level.
 */
using System.Collections;

public class RuneMainStatEntry : MasterListEntry
{
    public string StatId;
    public int Slot;
    public int Quality;
    public int BaseValue;
    public int Increment;
    public RuneStatModifierType ModifierType;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        StatId = MiniJSONUtils.GetString(ht, "StatId", string.Empty);
        Slot = MiniJSONUtils.GetInt32(ht, "Slot", 0);
        Quality = MiniJSONUtils.GetInt32(ht, "Quality", 0);
        BaseValue = MiniJSONUtils.GetInt32(ht, "BaseValue", 0);
        Increment = MiniJSONUtils.GetInt32(ht, "Increment", 0);
        ModifierType = (RuneStatModifierType)MiniJSONUtils.GetInt32(ht, "ModifierType", 0);
    }

    public int GetValueByLevel(int runeLevel)
    {
        // Level 0 gives BaseValue. With BaseValue 10 and Increment 3, level 4 gives 10 + 3 * 4 =
        // 22.
        return BaseValue + Increment * runeLevel;
    }
}
