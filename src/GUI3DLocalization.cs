using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The game's texts per language, read from the Resources folder "Localization" (one file per
/// language in the GUI3DLanguage form). GetText gives the text in the current language, else in the
/// default language, else the default text the caller passes.
/// </summary>
public class GUI3DLocalization
{
	public const string DEFAULT_LANGUAGE = "en-US";
	private const string RESOURCES_FOLDER = "Localization";

	private static GUI3DLocalization instance;

	private readonly Dictionary<string, Dictionary<string, GUI3DTranslation>> texts = new Dictionary<string, Dictionary<string, GUI3DTranslation>>(StringComparer.OrdinalIgnoreCase);
	private readonly List<string> languages = new List<string>();
	private string currentLanguage = DEFAULT_LANGUAGE;
	private bool debugFieldsVisible;

	public static GUI3DLocalization Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GUI3DLocalization();
				instance.Load();
			}
			return instance;
		}
	}

	/// <summary>The languages there are texts for.</summary>
	public string[] Languages
	{
		get { return languages.ToArray(); }
	}

	/// <summary>Whether texts show their section and id instead of the translation.</summary>
	public bool DebugFieldsVisible
	{
		get { return debugFieldsVisible; }
	}

	public string GetCurrentLanguage()
	{
		return currentLanguage;
	}

	/// <summary>Switches the language; the texts on screen are drawn again.</summary>
	public void SetCurrentLanguage(string language)
	{
		currentLanguage = language;
		GUI3DText.RefreshAll();
	}

	public void SetShowDebugFields(bool visible)
	{
		debugFieldsVisible = visible;
		GUI3DText.RefreshAll();
	}

	public string GetText(string section, string id, string defaultText = null)
	{
		if (debugFieldsVisible)
		{
			return "[" + section + "." + id + "]";
		}
		GUI3DTranslation translation = Find(currentLanguage, section, id) ?? Find(DEFAULT_LANGUAGE, section, id);
		if (translation != null)
		{
			return translation.Text;
		}
		return defaultText;
	}

	/// <summary>The number written the way the current language writes numbers.</summary>
	public string FormatNumber(double value, GUI3DLocalizationNumberFormat format)
	{
		CultureInfo culture = Culture();
		switch (format)
		{
		case GUI3DLocalizationNumberFormat.Currency:
			return value.ToString("C", culture);
		case GUI3DLocalizationNumberFormat.Decimal:
			return ((long)Math.Round(value)).ToString("D", culture);
		case GUI3DLocalizationNumberFormat.Scientific:
			return value.ToString("E", culture);
		case GUI3DLocalizationNumberFormat.FixedPoint:
			return value.ToString("F", culture);
		case GUI3DLocalizationNumberFormat.Number:
			return value.ToString("N", culture);
		case GUI3DLocalizationNumberFormat.NumberNoDecimals:
			return value.ToString("N0", culture);
		case GUI3DLocalizationNumberFormat.Percent:
			return value.ToString("P", culture);
		default:
			return value.ToString("G", culture);
		}
	}

	private CultureInfo Culture()
	{
		try
		{
			return CultureInfo.GetCultureInfo(currentLanguage);
		}
		catch (CultureNotFoundException)
		{
			// Without culture data (invariant globalization) numbers are written the invariant way.
			return CultureInfo.InvariantCulture;
		}
	}

	private GUI3DTranslation Find(string language, string section, string id)
	{
		Dictionary<string, GUI3DTranslation> table;
		GUI3DTranslation translation;
		if (language != null && texts.TryGetValue(language, out table) && table.TryGetValue(Key(section, id), out translation))
		{
			return translation;
		}
		return null;
	}

	private void Load()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(GUI3DLanguage));
		foreach (TextAsset asset in Resources.LoadAll<TextAsset>(RESOURCES_FOLDER))
		{
			GUI3DLanguage language;
			using (StringReader reader = new StringReader(asset.text))
			{
				language = (GUI3DLanguage)serializer.Deserialize(reader);
			}
			Dictionary<string, GUI3DTranslation> table;
			if (!texts.TryGetValue(language.Language, out table))
			{
				table = new Dictionary<string, GUI3DTranslation>();
				texts[language.Language] = table;
				languages.Add(language.Language);
			}
			if (language.Xmls == null)
			{
				continue;
			}
			foreach (GUI3DTranslations section in language.Xmls)
			{
				if (section.Translations == null)
				{
					continue;
				}
				foreach (GUI3DTranslation translation in section.Translations)
				{
					table[Key(section.Xml, translation.Id)] = translation;
				}
			}
		}
	}

	private static string Key(string section, string id)
	{
		return section + "\n" + id;
	}
}
