/*
 * Loads one rune secondary stat definition from a JSON hashtable and turns rolled percentages into
 * stat values. Each value is a linear interpolation between a configured minimum and maximum. An
 * upgraded rune adds an increment roll on top of the base roll.
 */
using System.Collections;

using Extensions;

public class RuneSecondaryStatEntry : MasterListEntry
{
	public string StatId;
	public int Quality;
	public int BaseValueMin;
	public int BaseValueMax;
	public int IncrementMin;
	public int IncrementMax;
	public RuneStatModifierType ModifierType;

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);

		this.StatId = MiniJSONUtils.GetString(ht, "StatId", string.Empty);
		this.Quality = MiniJSONUtils.GetInt32(ht, "Quality", 0);
		this.BaseValueMin = MiniJSONUtils.GetInt32(ht, "BaseValueMin", 0);
		this.BaseValueMax = MiniJSONUtils.GetInt32(ht, "BaseValueMax", 0);
		this.IncrementMin = MiniJSONUtils.GetInt32(ht, "IncrementMin", 0);
		this.IncrementMax = MiniJSONUtils.GetInt32(ht, "IncrementMax", 0);
		this.ModifierType = (RuneStatModifierType)MiniJSONUtils.GetInt32(ht, "ModifierType", 0);
	}

	public int GetBaseValue(int basePercentage)
	{
		// Multiplying before dividing keeps precision, and integer division truncates toward zero.
		// For example, min 10, max 20 and 55 percent gives 10 + 550 / 100 = 15. Percentages
		// outside 0..100 give values outside the range.
		return (this.BaseValueMin + (this.BaseValueMax - this.BaseValueMin) * basePercentage / 100);
	}

	public int GetIncrementValue(int incrementPercentage)
	{
		return this.IncrementMin + (this.IncrementMax - this.IncrementMin) * incrementPercentage / 100;
	}

	public int GetValue(int basePercentage, int incrementPercentage, bool isUpgraded)
	{
		// For an upgraded rune with base roll 15 and increment roll 3, the result is 18.
		return (isUpgraded ? (
			this.GetBaseValue(basePercentage) + this.GetIncrementValue(incrementPercentage)
			) : this.GetBaseValue(basePercentage));
	}
}
