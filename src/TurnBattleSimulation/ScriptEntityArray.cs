/*
 * Presents a fixed Entity array to scripts as an EntityArray. It has a Count field and an index
 * operator that hands back each entity's ScriptEntity.
 */
using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;
using System.Collections.Generic;

namespace TurnBattleSimulation
{
	public class ScriptEntityArray : ScriptObject
	{
		private ScriptObjectDefinition definition;
		private Entity[] entities;

		public ScriptEntityArray (Entity[] entities, ScriptObjectDefinition definition)
		{
			this.entities = entities;
			this.definition = definition;
		}

		/// <summary>
		/// Unlike the cached definitions, this builds a new definition on every call. Each instance
		/// returns whatever definition its constructor was given.
		/// </summary>
		public static ScriptObjectDefinition CreateDefinition(List<ScriptObjectDefinition> scriptObjectDefinitions)
		{
			var variableDefinitions = new System.Collections.Generic.List<VariableDefinition>();
			var functions = new System.Collections.Generic.List<Function>();
			var constants = new System.Collections.Generic.List<ConstantDefinition>();
			
			functions.Add(Function.CreateObjectFunction("Entity OperatorIndex(int index)", scriptObjectDefinitions));
			variableDefinitions.Add(new VariableDefinition(DataType.DataTypeInt, "Count", true));

			return new ScriptObjectDefinition("EntityArray", variableDefinitions, functions, constants);
		}

		public ScriptObjectDefinition GetScriptObjectDefinition ()
		{
			return this.definition;
		}

		public void GetVariableValue (string name, Variable returnValue)
		{
			switch (name)
			{
			case "Count": returnValue.SetInt(entities.Length); break;
			}
		}

		/// <summary>
		/// Writes are ignored, so scripts cannot change Count.
		/// </summary>
		public void SetVariableValue (string name, Variable value)
		{
		}

		public void CallFunction (string name, Process process, Stack stack, Variable returnValue)
		{
			switch (name)
			{
			// The index is not checked, so a value outside 0..Count−1 throws
			// IndexOutOfRangeException.
			case "OperatorIndex": returnValue.SetObject(entities[stack.GetVarInt(0)].ScriptEntity); break;
			}
		}
	}
}
