/*
 * Pairs a rune level with a rarity number, both read from JSON with 0 as the fallback.
 */
using System.Collections;

public class RuneRarityEntry : MasterListEntry
{
    public int RuneLevel;
    public int Rarity;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        RuneLevel = MiniJSONUtils.GetInt32(ht, "RuneLevel", 0);
        Rarity = MiniJSONUtils.GetInt32(ht, "Rarity", 0);
    }
}
