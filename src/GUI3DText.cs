using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;

/// <summary>
/// A UI text drawn from a template: the localized text of its section and id (set in the prefab or
/// by SetText), else the text the prefab gives it. The template's {0}, {1}... and {name} tags are
/// filled with the values given to SetTags and SetTag, turned to text each time it is drawn, so
/// localized proxies follow the current language. With no template the values are shown alone.
/// </summary>
public class GUI3DText : Text
{
	public string localizationSection = "";
	public string localizationId = "";

	private static readonly Regex TagPattern = new Regex("\\{([^{}]+)\\}");
	private static readonly HashSet<GUI3DText> liveTexts = new HashSet<GUI3DText>();

	private string literal;
	private readonly List<string> tagNames = new List<string>();
	private readonly Dictionary<string, object> tagValues = new Dictionary<string, object>();

	private void Awake()
	{
		// A text localized in the prefab shows in the current language from the start.
		RefreshText();
	}

	/// <summary>Sets the numbered tags {0}, {1}... to the values, dropping the numbered tags set before.</summary>
	public void SetTags(params object[] values)
	{
		tagNames.RemoveAll(IsNumber);
		foreach (string key in new List<string>(tagValues.Keys))
		{
			if (IsNumber(key))
			{
				tagValues.Remove(key);
			}
		}
		if (values != null)
		{
			for (int i = 0; i < values.Length; i++)
			{
				Store(i.ToString(), values[i]);
			}
		}
		RefreshText();
	}

	public void SetTag(string tag, object value)
	{
		Store(tag, value);
		RefreshText();
	}

	/// <summary>Takes the template from localization.</summary>
	public void SetText(string section, string id)
	{
		localizationSection = section;
		localizationId = id;
		RefreshText();
	}

	/// <summary>Draws the text again (e.g. after a language change).</summary>
	public void RefreshText()
	{
		if (literal == null)
		{
			literal = text ?? string.Empty;
			liveTexts.Add(this);
		}
		text = Fill(Template());
	}

	/// <summary>True when the text holds {tags}; they are listed in tags.</summary>
	public static bool GetTags(string text, out List<string> tags)
	{
		tags = new List<string>();
		if (text != null)
		{
			foreach (Match match in TagPattern.Matches(text))
			{
				tags.Add(match.Groups[1].Value);
			}
		}
		return tags.Count > 0;
	}

	/// <summary>Draws every live text again.</summary>
	internal static void RefreshAll()
	{
		liveTexts.RemoveWhere(x => !x);
		foreach (GUI3DText liveText in new List<GUI3DText>(liveTexts))
		{
			liveText.RefreshText();
		}
	}

	private string Template()
	{
		if (!string.IsNullOrEmpty(localizationId))
		{
			return GUI3DLocalization.Instance.GetText(localizationSection, localizationId, literal);
		}
		return literal;
	}

	private string Fill(string template)
	{
		if (string.IsNullOrEmpty(template))
		{
			// The numbered values in order, then the named ones.
			List<string> values = new List<string>();
			for (int i = 0; tagValues.ContainsKey(i.ToString()); i++)
			{
				values.Add(ValueText(tagValues[i.ToString()]));
			}
			foreach (string name in tagNames)
			{
				if (!IsNumber(name))
				{
					values.Add(ValueText(tagValues[name]));
				}
			}
			return string.Join(values.Count == 2 ? "/" : " ", values.ToArray());
		}
		return TagPattern.Replace(template, delegate(Match match)
		{
			object value;
			return tagValues.TryGetValue(match.Groups[1].Value, out value) ? ValueText(value) : match.Value;
		});
	}

	private void Store(string tag, object value)
	{
		if (!tagValues.ContainsKey(tag))
		{
			tagNames.Add(tag);
		}
		tagValues[tag] = value;
	}

	private static string ValueText(object value)
	{
		return value == null ? string.Empty : value.ToString();
	}

	private static bool IsNumber(string tag)
	{
		int n;
		return int.TryParse(tag, out n);
	}
}
