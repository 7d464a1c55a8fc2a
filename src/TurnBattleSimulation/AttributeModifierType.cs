namespace TurnBattleSimulation
{
	/// <summary>
	/// A modifier adds its amount (Value, also named Flat and Add) or a percentage of the value.
	/// RuneStatModifierType is cast to this type, so the numbers match it.
	/// </summary>
	public enum AttributeModifierType
	{
		Value = 0,
		Percent = 1,
		Flat = Value,
		Add = Value,
	}
}
