using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Lists of ids written as text with a separator.
/// </summary>
public static class StringUtil
{
	public static string JoinIntArray(IEnumerable<int> values, string separator)
	{
		StringBuilder builder = new StringBuilder();
		foreach (int value in values)
		{
			if (builder.Length > 0)
				builder.Append(separator);
			builder.Append(value.ToString(CultureInfo.InvariantCulture));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Empty parts and parts that are not numbers are left out; null or "" gives an empty array.
	/// </summary>
	public static int[] SplitIntArray(string text, char separator)
	{
		List<int> values = new List<int>();
		foreach (string part in SplitStringArray(text, separator))
		{
			int value;
			if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				values.Add(value);
		}
		return values.ToArray();
	}

	/// <summary>
	/// Empty parts are left out; null or "" gives an empty array.
	/// </summary>
	public static string[] SplitStringArray(string text, char separator)
	{
		if (string.IsNullOrEmpty(text))
			return new string[0];
		return text.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries);
	}
}
