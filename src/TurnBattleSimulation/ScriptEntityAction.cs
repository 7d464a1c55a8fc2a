/*
 * Exposes an EntityAction to scripts. A script can read and rewrite per-attribute deltas, set
 * flags, and reach the lists of effects the action will add and remove.
 */
using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;
using System.Collections.Generic;

namespace TurnBattleSimulation
{
	public class ScriptEntityAction : ScriptObject
	{
		private EntityAction entityAction;
		private ScriptEntityEffectArray scriptEffectsToAdd;
		private ScriptEntityEffectArray scriptEffectsToRemove;
		private AttributeDefinitions attributeDefinitions;

		public ScriptEntityAction (EntityAction entityAction)
		{
			this.entityAction = entityAction;
			// Both wrappers are built once here, so every read of EffectsToAdd or EffectsToRemove
			// returns the same wrapper object.
			this.scriptEffectsToAdd = new ScriptEntityEffectArray(entityAction.EffectsToAdd, entityAction.Target.Simulation.ScriptUtils.effectArrayObjectDefinition);
			this.scriptEffectsToRemove = new ScriptEntityEffectArray(entityAction.EffectsToRemove, entityAction.Target.Simulation.ScriptUtils.effectArrayObjectDefinition);
			this.attributeDefinitions = entityAction.Target.Simulation.AttributeDefinitions;
		}

		public static ScriptObjectDefinition RegisterDefinition(AttributeDefinitions attributeDefinitions, List<ScriptObjectDefinition> scriptObjectDefinitions)
		{
			var variableDefinitions = new List<VariableDefinition>();
			var functions = new List<Function>();
			var constants = new List<ConstantDefinition>();

			// The definition is added to the list before it is filled in. "EffectArray" must
			// already be registered because the two fields below look it up by name.
			ScriptObjectDefinition scriptObjectDefinition = new ScriptObjectDefinition("Action", variableDefinitions, functions, constants);
			scriptObjectDefinitions.Add(scriptObjectDefinition);

			variableDefinitions.Add (new VariableDefinition (scriptObjectDefinitions.Find(x => x.Name == "EffectArray").DataType, "EffectsToAdd", true));
			variableDefinitions.Add (new VariableDefinition (scriptObjectDefinitions.Find(x => x.Name == "EffectArray").DataType, "EffectsToRemove", true));

			for (int i = 0; i < attributeDefinitions.Attributes.Count; i++)
			{
				// Here every attribute gets a false flag, health included.
				variableDefinitions.Add(new VariableDefinition(DataType.DataTypeInt, attributeDefinitions.Attributes[i].id, false));
			}

			functions.Add(Function.CreateObjectFunction("void SetFlag(int flag)", scriptObjectDefinitions));

			return scriptObjectDefinition;
		}
		
		public ScriptObjectDefinition GetScriptObjectDefinition ()
		{
			return entityAction.Target.Simulation.ScriptUtils.actionObjectDefinition;
		}
		
		public void GetVariableValue (string name, Variable returnValue)
		{
			switch (name)
			{
			case "EffectsToAdd": returnValue.SetObject(this.scriptEffectsToAdd); break;
			case "EffectsToRemove": returnValue.SetObject(this.scriptEffectsToRemove); break;
			default:
				// Attribute names read the action's delta, not the entity's current value.
				returnValue.SetInt(entityAction.GetDelta(attributeDefinitions.GetAttribute(name)));
				break;
			}
		}

		public void SetVariableValue (string name, Variable value)
		{
			switch (name)
			{
			default:
				// The assigned value is passed to SetDelta as given, not as a change relative to
				// the old value, unlike writes on Entity.
				entityAction.SetDelta(attributeDefinitions.GetAttribute(name), value.GetInt());
				break;
			}
		}

		public void CallFunction (string name, Process process, Stack stack, Variable returnValue)
		{
			switch (name)
			{
			// The int from the script is cast straight to EntityActionFlags, so scripts must pass
			// the flag's numeric value.
			case "SetFlag": entityAction.SetFlag((EntityActionFlags)stack.GetVarInt (0)); break;
			}
		}
	}
}
