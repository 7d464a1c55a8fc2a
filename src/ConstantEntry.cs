using System.Collections;

/// <summary>
/// A named constant of the game or the battle: its Id and its value as text.
/// </summary>
public class ConstantEntry : MasterListEntry
{
	public string Value;

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);
		this.Value = MiniJSONUtils.GetString(ht, "Value", string.Empty);
	}
}
