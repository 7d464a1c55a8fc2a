using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Typed reads and writes on a decoded JSON object. Numbers may arrive as double, long, int or
/// numeric strings; a missing key or a null value answers the default.
/// </summary>
public static class MiniJSONUtils
{
	public static int GetInt32(this Hashtable ht, string key, int def = 0)
	{
		object value = GetValue(ht, key);
		if (value == null)
			return def;
		double number;
		if (!TryGetNumber(value, out number))
			return def;
		return (int)number;
	}

	public static long GetInt64(this Hashtable ht, string key, long def = 0)
	{
		object value = GetValue(ht, key);
		if (value == null)
			return def;
		if (value is long)
			return (long)value;
		string text = value as string;
		long parsed;
		if (text != null && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
			return parsed;
		double number;
		if (!TryGetNumber(value, out number))
			return def;
		return (long)number;
	}

	public static string GetString(this Hashtable ht, string key, string def = null)
	{
		object value = GetValue(ht, key);
		if (value == null)
			return def;
		if (value is string)
			return (string)value;
		if (value is bool)
			return (bool)value ? "true" : "false";
		if (value is Hashtable || value is ArrayList)
			return MiniJSON.jsonEncode(value);
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Takes a bool, a number (not zero is true) or the text "true"/"false"/a number.
	/// </summary>
	public static bool GetBool(this Hashtable ht, string key, bool def = false)
	{
		object value = GetValue(ht, key);
		if (value == null)
			return def;
		if (value is bool)
			return (bool)value;
		string text = value as string;
		if (text != null)
		{
			bool parsed;
			if (bool.TryParse(text.Trim(), out parsed))
				return parsed;
		}
		double number;
		if (TryGetNumber(value, out number))
			return number != 0;
		return def;
	}

	/// <summary>
	/// Takes an object, or JSON text of an object (nested data travels as text).
	/// </summary>
	public static Hashtable GetJson(this Hashtable ht, string key, Hashtable def = null)
	{
		object value = GetValue(ht, key);
		if (value is string)
			value = MiniJSON.jsonDecode((string)value);
		Hashtable result = value as Hashtable;
		return result != null ? result : def;
	}

	/// <summary>
	/// Takes an array, or JSON text of an array.
	/// </summary>
	public static ArrayList GetArrayList(this Hashtable ht, string key, ArrayList def = null)
	{
		object value = GetValue(ht, key);
		if (value is string)
			value = MiniJSON.jsonDecode((string)value);
		ArrayList result = value as ArrayList;
		return result != null ? result : def;
	}

	/// <summary>
	/// Takes an array of numbers or a comma separated text.
	/// </summary>
	public static List<int> GetListInt32(this Hashtable ht, string key, List<int> def = null)
	{
		IList items = GetItems(ht, key);
		if (items == null)
			return def;
		List<int> result = new List<int>(items.Count);
		foreach (object item in items)
		{
			double number;
			if (TryGetNumber(item, out number))
				result.Add((int)number);
		}
		return result;
	}

	/// <summary>
	/// Takes an array of strings or a comma separated text.
	/// </summary>
	public static List<string> GetListString(this Hashtable ht, string key, List<string> def = null)
	{
		IList items = GetItems(ht, key);
		if (items == null)
			return def;
		List<string> result = new List<string>(items.Count);
		foreach (object item in items)
		{
			if (item != null)
				result.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
		}
		return result;
	}

	public static void SetString(this Hashtable ht, string key, string value)
	{
		ht[key] = value;
	}

	public static void SetInt32(this Hashtable ht, string key, int value)
	{
		ht[key] = value;
	}

	public static void SetBool(this Hashtable ht, string key, bool value)
	{
		ht[key] = value;
	}

	public static void SetJson(this Hashtable ht, string key, Hashtable value)
	{
		ht[key] = value;
	}

	public static void SetArrayList(this Hashtable ht, string key, ArrayList value)
	{
		ht[key] = value;
	}

	public static void SetListInt32(this Hashtable ht, string key, List<int> value)
	{
		ht[key] = value != null ? new ArrayList(value) : null;
	}

	private static object GetValue(Hashtable ht, string key)
	{
		if (ht == null || key == null)
			return null;
		return ht[key];
	}

	private static IList GetItems(Hashtable ht, string key)
	{
		object value = GetValue(ht, key);
		string text = value as string;
		if (text != null)
		{
			if (text.Trim().StartsWith("["))
				return MiniJSON.jsonDecode(text) as ArrayList;
			if (text.Length == 0)
				return new ArrayList();
			return text.Split(',');
		}
		return value as IList;
	}

	private static bool TryGetNumber(object value, out double number)
	{
		number = 0;
		if (value == null || value is bool)
			return false;
		string text = value as string;
		if (text != null)
			return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		if (value is IConvertible)
		{
			try
			{
				number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				return true;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (InvalidCastException)
			{
				return false;
			}
		}
		return false;
	}
}
