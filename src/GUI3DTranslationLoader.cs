/*
 * Describes an XML layout for deserialization: an "xmls" root with a language attribute and a
 * "localizations" list; each "localization" carries an "xml" attribute and a "locales" list of
 * "locale" entries holding id, text and scale attributes.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;

[System.Serializable]
public class GUI3DTranslation
{
	[System.Xml.Serialization.XmlAttribute("id")]
	public string Id;
	[System.Xml.Serialization.XmlAttribute("text")]
	public string Text;
    [System.Xml.Serialization.XmlAttribute("scale")]
    public float Scale = 1.0f;
}

[System.Serializable]
[System.Xml.Serialization.XmlRoot("localization")]
public class GUI3DTranslations 
{
    [System.Xml.Serialization.XmlAttribute("xml")]
    public string Xml;
    
    [System.Xml.Serialization.XmlArray("locales")]
    [System.Xml.Serialization.XmlArrayItem("locale")]
    public GUI3DTranslation[] Translations { get; set; }
}

[System.Serializable]
[System.Xml.Serialization.XmlRoot("xmls")]
public class GUI3DLanguage
{
	[System.Xml.Serialization.XmlAttribute("language")]
	public string Language;
	
	[System.Xml.Serialization.XmlArray("localizations")]
	[System.Xml.Serialization.XmlArrayItem("localization")]
	public GUI3DTranslations[] Xmls { get; set; }
}
