/*
 * Exposes a Stats instance to scripts as the "Stats" type, whose GetValue and GetValueOptional
 * forward the script's arguments to the wrapped Stats. The definition is built on the first
 * CreateDefinition call and cached in a static field, so every instance and simulation shares one
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using ScriptLanguage.VirtualMachine;
using ScriptLanguage.Shared;

namespace TurnBattleSimulation
{
	public class ScriptStats : ScriptObject
	{
		private static ScriptObjectDefinition scriptDefinition;
		private Stats stats;

		public ScriptStats(Stats stats)
		{
			this.stats = stats;
		}

		public static ScriptObjectDefinition CreateDefinition()
		{
			if (scriptDefinition == null)
			{
				List<ScriptLanguage.Shared.VariableDefinition> variableDefinitions = new List<ScriptLanguage.Shared.VariableDefinition>();
				List<Function> functions = new List<Function>();
				List<ConstantDefinition> constants = new List<ConstantDefinition>();

				// These signatures use only int and string, and null is passed in place of the
				// definitions list used by the other types.
				functions.Add(Function.CreateObjectFunction("int GetValue(string stat)", null));
				functions.Add(Function.CreateObjectFunction("int GetValueOptional(string stat, int default)", null));

				scriptDefinition = new ScriptObjectDefinition("Stats", variableDefinitions, functions, constants);
			}

			return scriptDefinition;
		}

		public ScriptObjectDefinition GetScriptObjectDefinition()
		{
			// Returns the cached static definition, building it if no call has done so yet.
			return CreateDefinition();
		}

		public Stats Stats
		{
			get { return stats; }
		}

		public void GetVariableValue(string name, Variable returnValue)
		{
			switch (name)
			{

			}
		}

		public void SetVariableValue(string name, Variable value)
		{
			switch (name)
			{

			}
		}

		public void CallFunction(string name, Process process, Stack stack, Variable returnValue)
		{
			switch (name)
			{
				case "GetValue":
					returnValue.SetInt(stats.GetValue(stack.GetVarString(0)));
					break;
				case "GetValueOptional":
					returnValue.SetInt(stats.GetValueOptional(stack.GetVarString(0), stack.GetVarInt(1)));
					break;
			}
		}
	}
}
