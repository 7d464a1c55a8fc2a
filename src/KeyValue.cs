/// <summary>
/// One "key:value" pair of a KeyValueCollection.
/// </summary>
public class KeyValue
{
	public string Key;
	public int Value;
}
