/*
 * Carries one damage result, an amount and a critical flag, into scripts as a DamageInfo object.
 * The critical flag is exposed as an int that reads 1 or 0 and accepts any non-zero value as true.
 */
using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;

namespace TurnBattleSimulation
{
	public class ScriptDamageInfo : ScriptObject
	{
		private static ScriptObjectDefinition scriptDefinition;
		
		public int amount;
		public bool critical;
		
		public ScriptDamageInfo ()
		{
		}

		/// <summary>
		/// Builds the definition on the first call and caches it in the static field, so all
		/// instances share one definition.
		/// </summary>
		public static ScriptObjectDefinition CreateDefinition()
		{
			if (scriptDefinition == null)
			{
				var variableDefinitions = new System.Collections.Generic.List<VariableDefinition>();
				var functions = new System.Collections.Generic.List<Function>();
				var constants = new System.Collections.Generic.List<ConstantDefinition>();
				
				variableDefinitions.Add(new VariableDefinition(DataType.DataTypeInt, "amount", false));
				variableDefinitions.Add(new VariableDefinition(DataType.DataTypeInt, "critical", false));
				
				scriptDefinition = new ScriptObjectDefinition("DamageInfo", variableDefinitions, functions, constants);
			}
			
			return scriptDefinition;
		}
		
		public ScriptObjectDefinition GetScriptObjectDefinition()
		{
			// Going through CreateDefinition means this never returns null, even when no
			// definition was built earlier.
			return CreateDefinition();
		}
		
		public void GetVariableValue (string name, Variable returnValue)
		{
			switch (name)
			{
			case "amount": returnValue.SetInt(amount); break;
			case "critical": returnValue.SetInt(critical ? 1 : 0); break;
			}
		}
		
		public void SetVariableValue (string name, Variable value)
		{
			switch (name)
			{
			case "amount": amount = value.GetInt(); break;
			case "critical": critical = value.GetInt() != 0 ? true : false; break;
			}
		}
		
		/// <summary>
		/// DamageInfo declares no script functions, so calls do nothing.
		/// </summary>
		public void CallFunction (string name, Process process, Stack stack, Variable returnValue)
		{
		}
	}
}
