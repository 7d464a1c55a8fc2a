/*
 * Maps the platform's reported system language to a two-letter code and returns it in lower case.
 */
using UnityEngine;

public class LanguageHelper  
{
	/// <summary>
	/// Application.systemLanguage is read on every call and nothing is cached, so the result
	/// follows the current device setting.
	/// </summary>
	public static string Get2LetterISOCodeFromSystemLanguage()
	{
		string lang;
		switch (Application.systemLanguage)
		{
		// The table holds upper-case codes exactly as listed; the final ToLower step is what
		// callers see, so Afrikaans yields "af".
		case SystemLanguage.Afrikaans:
			lang = "AF";
			break;
		case SystemLanguage.Arabic:
			lang = "AR";
			break;
		case SystemLanguage.Basque:
			lang = "EU";
			break;
		case SystemLanguage.Belarusian:
			lang = "BY";
			break;
		case SystemLanguage.Bulgarian:
			lang = "BG";
			break;
		case SystemLanguage.Catalan:
			lang = "CA";
			break;
		case SystemLanguage.Chinese:
			lang = "ZH";
			break;
		case SystemLanguage.Czech:
			lang = "CS";
			break;
		case SystemLanguage.Danish:
			lang = "DA";
			break;
		case SystemLanguage.Dutch:
			lang = "NL";
			break;
		case SystemLanguage.English:
			lang = "EN";
			break;
		case SystemLanguage.Estonian:
			lang = "ET";
			break;
		case SystemLanguage.Faroese:
			lang = "FO";
			break;
		case SystemLanguage.Finnish:
			lang = "FI";
			break;
		case SystemLanguage.French:
			lang = "FR";
			break;
		case SystemLanguage.German:
			lang = "DE";
			break;
		case SystemLanguage.Greek:
			lang = "EL";
			break;
		case SystemLanguage.Hebrew:
			lang = "IW";
			break;
		case SystemLanguage.Hungarian:
			lang = "HU";
			break;
		case SystemLanguage.Icelandic:
			lang = "IS";
			break;
		case SystemLanguage.Indonesian:
			lang = "IN";
			break;
		case SystemLanguage.Italian:
			lang = "IT";
			break;
		case SystemLanguage.Japanese:
			lang = "JA";
			break;
		case SystemLanguage.Korean:
			lang = "KO";
			break;
		case SystemLanguage.Latvian:
			lang = "LV";
			break;
		case SystemLanguage.Lithuanian:
			lang = "LT";
			break;
		case SystemLanguage.Norwegian:
			lang = "NO";
			break;
		case SystemLanguage.Polish:
			lang = "PL";
			break;
		case SystemLanguage.Portuguese:
			lang = "PT";
			break;
		case SystemLanguage.Romanian:
			lang = "RO";
			break;
		case SystemLanguage.Russian:
			lang = "RU";
			break;
		case SystemLanguage.SerboCroatian:
			lang = "SH";
			break;
		case SystemLanguage.Slovak:
			lang = "SK";
			break;
		case SystemLanguage.Slovenian:
			lang = "SL";
			break;
		case SystemLanguage.Spanish:
			lang = "ES";
			break;
		case SystemLanguage.Swedish:
			lang = "SV";
			break;
		case SystemLanguage.Thai:
			lang = "TH";
			break;
		case SystemLanguage.Turkish:
			lang = "TR";
			break;
		case SystemLanguage.Ukrainian:
			lang = "UK";
			break;
		case SystemLanguage.Vietnamese:
			lang = "VI";
			break;
		// Simplified and traditional Chinese collapse into the same code as plain Chinese, so
		// callers cannot tell them apart.
		case SystemLanguage.ChineseSimplified:
			lang = "ZH";
			break;
		case SystemLanguage.ChineseTraditional:
			lang = "ZH";
			break;
		// Unknown and every language without its own case fall back to English.
		case SystemLanguage.Unknown:
			lang = "EN";
			break;
		default:
			lang = "EN";
			break;
		}
		// Lower-casing turns each table entry into its final form, for example "FR" into "fr" for
		// French.
		return lang.ToLower();
	}
}
