/*
 * Keeps the tutorial scripts in a map by id, parsed from one XML text asset by a serializer built
 * from every concrete condition and action class in the assembly. Validate and GetScriptById load
 * on demand while nothing is loaded, and each later Load call rebuilds the map from scratch. If
 * the asset is missing, the map stays empty: every lookup then gives null and Validate checks
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The tutorial scripts, read from the TutorialScripts text asset: a &lt;TutorialScripts&gt; root
/// holding &lt;Script id="..."&gt; elements. Loaded on first use, since the tutorial steps list
/// asks for scripts before GameLogic calls Load.
/// </summary>
public class TutorialScriptMasterList
{
	private const string RESOURCE_PATH = "TutorialScripts";

	private static TutorialScriptMasterList instance;

	private Dictionary<string, TutorialScript> scriptsById;

	public static TutorialScriptMasterList Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TutorialScriptMasterList();
			}
			return instance;
		}
	}

	public void Load()
	{
		// Set before the asset is read, so a missing asset leaves an empty map rather than null,
		// and later calls don't try to load again.
		scriptsById = new Dictionary<string, TutorialScript>();

		TextAsset asset = Resources.Load<TextAsset>(RESOURCE_PATH);
		if (asset == null)
		{
			Debug.LogError("Tutorial scripts '" + RESOURCE_PATH + "' not found");
			return;
		}

		List<TutorialScript> scripts;
		using (StringReader reader = new StringReader(asset.text))
		{
			// Malformed XML throws out of Load, with the empty map already in place.
			scripts = (List<TutorialScript>)CreateSerializer().Deserialize(reader);
		}
		foreach (TutorialScript script in scripts)
		{
			// A repeated id keeps the last script without an error, and a script with no id
			// attribute throws here.
			scriptsById[script.Id] = script;
		}
	}

	/// <summary>
	/// Logs every condition and action whose parameters don't match the master lists.
	/// </summary>
	public void Validate()
	{
		if (scriptsById == null)
		{
			Load();
		}
		foreach (TutorialScript script in scriptsById.Values)
		{
			// A copy, so adding the step conditions doesn't change the script's own Triggers list.
			List<TutorialCondition> conditions = new List<TutorialCondition>(script.Triggers);
			List<TutorialAction> actions = new List<TutorialAction>();
			foreach (TutorialScript.Step step in script.Steps)
			{
				conditions.AddRange(step.Conditions);
				actions.AddRange(step.Actions);
			}
			foreach (TutorialCondition condition in conditions)
			{
				if (!condition.ValidateParameters())
				{
					Debug.LogError(string.Format("Tutorial script '{0}': invalid parameters in {1}", script.Id, condition));
				}
			}
			foreach (TutorialAction action in actions)
			{
				if (!action.ValidateParameters())
				{
					Debug.LogError(string.Format("Tutorial script '{0}': invalid parameters in {1}", script.Id, action));
				}
			}
		}
	}

	public TutorialScript GetScriptById(string id)
	{
		if (scriptsById == null)
		{
			Load();
		}
		TutorialScript script;
		// TryGetValue leaves the result null for an unknown id, while a null id throws.
		scriptsById.TryGetValue(id, out script);
		return script;
	}

	/// <summary>
	/// The condition and action lists take every TutorialCondition/TutorialAction class, each under
	/// its XmlType name.
	/// </summary>
	private static XmlSerializer CreateSerializer()
	{
		XmlAttributes conditions = new XmlAttributes();
		XmlAttributes actions = new XmlAttributes();
		foreach (Type type in typeof(TutorialScript).Assembly.GetTypes())
		{
			// The serializer can't create abstract classes, so they get no element name.
			if (type.IsAbstract)
			{
				continue;
			}
			if (type.IsSubclassOf(typeof(TutorialCondition)))
			{
				conditions.XmlArrayItems.Add(new XmlArrayItemAttribute(GetXmlName(type), type));
			}
			else if (type.IsSubclassOf(typeof(TutorialAction)))
			{
				actions.XmlArrayItems.Add(new XmlArrayItemAttribute(GetXmlName(type), type));
			}
		}

		XmlAttributeOverrides overrides = new XmlAttributeOverrides();
		// Triggers and step Conditions share one attribute set, so any condition class can serve
		// as a trigger.
		overrides.Add(typeof(TutorialScript), "Triggers", conditions);
		overrides.Add(typeof(TutorialScript.Step), "Conditions", conditions);
		overrides.Add(typeof(TutorialScript.Step), "Actions", actions);
		return new XmlSerializer(typeof(List<TutorialScript>), overrides, new Type[0], new XmlRootAttribute("TutorialScripts"), null);
	}

	private static string GetXmlName(Type type)
	{
		XmlTypeAttribute xmlType = (XmlTypeAttribute)Attribute.GetCustomAttribute(type, typeof(XmlTypeAttribute));
		// A class with no XmlType attribute is matched by its plain class name.
		return xmlType != null ? xmlType.TypeName : type.Name;
	}
}
