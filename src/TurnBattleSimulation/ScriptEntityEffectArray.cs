/*
 * Exposes a list of entity effects to the script virtual machine as an "EffectArray" object.
 * CreateDefinition describes the type: an index operator, Clear, RemoveEffectsWithId and a Count
 * variable. An instance then answers reads and calls by name. The list is held by reference, so
 * Clear and removals change the caller's collection directly.
 */
using System;
using System.Collections.Generic;
using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;

namespace TurnBattleSimulation
{
	public class ScriptEntityEffectArray : ScriptObject
	{
		private ScriptObjectDefinition definition;
		private List<EntityEffect> effects;

		public ScriptEntityEffectArray(List<EntityEffect> effects, ScriptObjectDefinition definition)
		{
			this.effects = effects;
			this.definition = definition;
		}

		public static ScriptObjectDefinition CreateDefinition(List<ScriptObjectDefinition> scriptObjectDefinitions)
		{
			List<VariableDefinition> variableDefinitions = new List<VariableDefinition>();
			List<Function> functions = new List<Function>();
			List<ConstantDefinition> constants = new List<ConstantDefinition>();
			functions.Add(Function.CreateObjectFunction("Effect OperatorIndex(int index)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("void Clear()", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("void RemoveEffectsWithId(string id)", scriptObjectDefinitions));
            variableDefinitions.Add(new VariableDefinition(DataType.DataTypeInt, "Count", true));
			return new ScriptObjectDefinition("EffectArray", variableDefinitions, functions, constants);
		}

		public ScriptObjectDefinition GetScriptObjectDefinition()
		{
			return definition;
		}

		public void GetVariableValue(string name, Variable returnValue)
		{
			switch (name)
			{
				case "Count":
					returnValue.SetInt(effects.Count);
					break;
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
				case "OperatorIndex":
					// The script index goes straight into the List indexer, so a value outside
					// 0..Count-1 throws ArgumentOutOfRangeException.
					returnValue.SetObject(effects[stack.GetVarInt(0)].ScriptEntityEffect);
					break;
				case "Clear":
					// Unlike RemoveEffectsWithId, Clear also drops passive effects.
					effects.Clear();
					break;
				case "RemoveEffectsWithId":
					RemoveEffectsWithId(stack.GetVarString(0));
					break;
			}
		}

		private void RemoveEffectsWithId(string id)
		{
			// Walking backwards keeps RemoveAt from shifting entries not yet visited; with five
			// effects, removing index 2 leaves indices 0 and 1 still in place to check.
			for (int i = effects.Count-1; i >= 0; i--)
			{
				// Passive effects survive even when their Id matches.
				if (effects[i].Id == id && !effects[i].IsPassive)
				{
					effects.RemoveAt(i);
				}
			}
		}
	}
}
