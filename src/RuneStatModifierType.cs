/// <summary>
/// How a rune stat applies (wire key ModifierType). Cast to TurnBattleSimulation.AttributeModifierType,
/// so the numbers are that enum's.
/// </summary>
public enum RuneStatModifierType
{
	Value = 0,
	Percent = 1
}
