/*
 * Compiles every text asset under Resources/Scripts into program definitions on first request and
 * caches them by program id. Both lookups compile when the cache is empty, using the given utils'
 * object definitions. ClearCache forces a recompile on the next request, and GetScriptProgram
 * returns null for an unknown id.
 */
using System.Collections.Generic;
using UnityEngine;
using ScriptLanguage.Shared;
using TurnBattleSimulation;

public class ScriptFactory : MonoBehaviorSingleton<ScriptFactory>
{
	public const string ASSET_BUNDLE_NAME = "Scripts";

	Dictionary<string, ProgramDefinition> programsCache = new Dictionary<string, ProgramDefinition>();

	public void ClearCache()
	{
		programsCache.Clear();
	}

	private TextAsset[] GetAllScriptAssets()
	{
		return Resources.LoadAll<TextAsset>(ASSET_BUNDLE_NAME);
	}

	private void CompileAllScriptPrograms(SimulationScriptUtils scriptUtils)
	{
		var assets = GetAllScriptAssets();
		for (int i = 0; i < assets.Length; i++)
		{
			var ts = assets[i];
			if (ts)
			{
				var program = ScriptLanguage.ScriptLanguageUtils.CompileProgram(ts.name, ts.text, scriptUtils.scriptObjectDefinitions);
				if (program != null)
				{
					// Dictionary.Add throws on a duplicate program id. Assets that compile to null
					// are skipped, and if none compiles the cache stays empty, so each later call
					// compiles again.
					programsCache.Add(program.Id, program);
				}
			}
		}
	}

	public ProgramDefinition GetScriptProgram(string id, SimulationScriptUtils scriptUtils)
	{
		if (programsCache.Count == 0)
		{
			CompileAllScriptPrograms(scriptUtils);
		}

		if (programsCache.ContainsKey(id))
		{
			return programsCache[id];
		}
		return null;
	}

	public List<ProgramDefinition> GetAllScriptPrograms(SimulationScriptUtils scriptUtils)
	{
		if (programsCache.Count == 0)
		{
			CompileAllScriptPrograms(scriptUtils);
		}
		return new List<ScriptLanguage.Shared.ProgramDefinition>(programsCache.Values);
	}
}
