// Stands in for the game's servers: lenient reading of the JSON values the client sends.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// The client sends numbers, numeric strings and "true"/"false" strings interchangeably, so
	/// values are read by meaning rather than by JSON type.
	/// </summary>
	public static class Json
	{
		public static JsonNode Parse(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			try
			{
				return JsonNode.Parse(text);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string GetString(JsonObject obj, string key, string def)
		{
			JsonNode node;
			if (obj == null || !obj.TryGetPropertyValue(key, out node) || node == null)
				return def;
			JsonValue value = node as JsonValue;
			if (value == null)
				return node.ToJsonString();
			string text;
			if (value.TryGetValue(out text))
				return text;
			return value.ToJsonString();
		}

		public static int GetInt(JsonObject obj, string key, int def)
		{
			string text = GetString(obj, key, null);
			double number;
			if (text == null || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return def;
			return (int)number;
		}

		public static bool GetBool(JsonObject obj, string key, bool def)
		{
			string text = GetString(obj, key, null);
			if (text == null)
				return def;
			if (text == "true" || text == "True" || text == "1")
				return true;
			if (text == "false" || text == "False" || text == "0")
				return false;
			return def;
		}

		/// <summary>
		/// A nested object, or an object sent as JSON text (the client double-encodes structured
		/// data).
		/// </summary>
		public static JsonObject GetObject(JsonObject obj, string key)
		{
			JsonNode node;
			if (obj == null || !obj.TryGetPropertyValue(key, out node) || node == null)
				return null;
			if (node is JsonObject)
				return (JsonObject)node;
			return Parse(GetString(obj, key, null)) as JsonObject;
		}

		public static JsonArray GetArray(JsonObject obj, string key)
		{
			JsonNode node;
			if (obj == null || !obj.TryGetPropertyValue(key, out node) || node == null)
				return null;
			if (node is JsonArray)
				return (JsonArray)node;
			return Parse(GetString(obj, key, null)) as JsonArray;
		}

		/// <summary>
		/// The text of a value to be sent as a JSON string inside the reply.
		/// </summary>
		public static string Text(JsonNode node)
		{
			return node == null ? "null" : node.ToJsonString();
		}
	}
}
