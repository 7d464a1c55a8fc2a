using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Pairs of text key and int value written as "key:value;key:value" (keys may repeat), e.g. the
/// heroes of a wave "avatarId_quality:level". JSON object text such as {"a":5} is read too.
/// </summary>
public class KeyValueCollection
{
	public List<KeyValue> Values = new List<KeyValue>();

	/// <summary>
	/// Never answers null; empty or null text gives an empty collection. Pairs without a ':' or
	/// with a value that is not a number are skipped.
	/// </summary>
	public static KeyValueCollection FromString(string text)
	{
		KeyValueCollection collection = new KeyValueCollection();
		if (string.IsNullOrEmpty(text))
			return collection;

		string trimmed = text.Trim();
		if (trimmed.StartsWith("{"))
		{
			Hashtable json = MiniJSON.jsonDecode(trimmed) as Hashtable;
			if (json != null)
			{
				foreach (DictionaryEntry entry in json)
				{
					collection.Add((string)entry.Key, MiniJSONUtils.GetInt32(json, (string)entry.Key, 0));
				}
			}
			return collection;
		}

		string[] pairs = trimmed.Split(';');
		for (int i = 0; i < pairs.Length; i++)
		{
			string pair = pairs[i].Trim();
			int separator = pair.LastIndexOf(':');
			if (separator <= 0)
				continue;
			int value;
			if (!int.TryParse(pair.Substring(separator + 1).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				continue;
			collection.Add(pair.Substring(0, separator).Trim(), value);
		}
		return collection;
	}

	public void Add(string key, int value)
	{
		Values.Add(new KeyValue { Key = key, Value = value });
	}

	public void Add(KeyValue keyValue)
	{
		Values.Add(keyValue);
	}

	public KeyValueCollection Clone()
	{
		KeyValueCollection clone = new KeyValueCollection();
		for (int i = 0; i < Values.Count; i++)
		{
			clone.Add(Values[i].Key, Values[i].Value);
		}
		return clone;
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < Values.Count; i++)
		{
			if (i > 0)
				builder.Append(';');
			builder.Append(Values[i].Key).Append(':').Append(Values[i].Value.ToString(CultureInfo.InvariantCulture));
		}
		return builder.ToString();
	}
}
