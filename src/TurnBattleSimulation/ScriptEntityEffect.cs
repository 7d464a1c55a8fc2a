/*
 * Exposes an EntityEffect to scripts. Fixed fields such as Id, RemainingDuration and Caster are
 * read-only, while every attribute appears twice: as a flat modifier under its id and as a percent
 * modifier under id + "_percent". Reads search the effect's attribute modifiers, and writes append
 * new ones. CanReact rolls the simulation's shared Random against the effect's reaction-chance
 * modifier.
 */
using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;
using System.Collections.Generic;

namespace TurnBattleSimulation
{
	public class ScriptEntityEffect : ScriptObject
	{
		const string PERCENT_MODIFIER_SUFFIX = "_percent";
		private EntityEffect effect;

		public ScriptEntityEffect (EntityEffect effect)
		{
			this.effect = effect;
		}

		public static ScriptObjectDefinition CreateDefinition(AttributeDefinitions attributeDefinitions, List<ScriptObjectDefinition> scriptObjectDefinitions)
		{
			var variableDefinitions = new List<VariableDefinition>();
			var functions = new List<Function>();
			var constants = new List<ConstantDefinition>();

			for (int i = 0; i < attributeDefinitions.Attributes.Count; i++)
			{
				variableDefinitions.Add(new VariableDefinition(DataType.DataTypeInt, attributeDefinitions.Attributes[i].id, false));
				// Example: an attribute "attack" yields the fields "attack" and "attack_percent".
				variableDefinitions.Add(new VariableDefinition(DataType.DataTypeInt, attributeDefinitions.Attributes[i].id + PERCENT_MODIFIER_SUFFIX, false));
			}
			
			variableDefinitions.Add (new VariableDefinition (DataType.DataTypeString, "Id", true));
			variableDefinitions.Add (new VariableDefinition (DataType.DataTypeInt, "RemainingDuration", true));
			variableDefinitions.Add (new VariableDefinition (DataType.DataTypeInt, "IsPositive", true));
			// "Entity" and "Stats" must already be in the list, which is why
			// ScriptEntity.RegisterDefinition adds Entity before calling this.
			variableDefinitions.Add (new VariableDefinition (scriptObjectDefinitions.Find(x => x.Name == "Entity").DataType, "Caster", true));
			variableDefinitions.Add (new VariableDefinition (scriptObjectDefinitions.Find(x => x.Name == "Stats").DataType, "Stats", true));

			functions.Add(Function.CreateObjectFunction("int GetStatValue(string stat)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("int CanReact()", scriptObjectDefinitions));

			return new ScriptObjectDefinition("Effect", variableDefinitions, functions, constants);
		}

		public ScriptObjectDefinition GetScriptObjectDefinition ()
		{
			return effect.Entity.Simulation.ScriptUtils.effectObjectDefinition;
		}

		public EntityEffect Effect
		{
			get { return effect; }
		}

		public void GetVariableValue (string name, Variable returnValue)
		{
			switch (name)
			{
			case "Id": returnValue.SetString(effect.Id); break;
			case "RemainingDuration": returnValue.SetInt(effect.RemainingDuration); break;
			case "Caster": 
				// A missing caster is handed to the script as a null object.
				if (effect.Caster != null)
				{
					returnValue.SetObject(effect.Caster.ScriptEntity);
				}
				else
				{
					returnValue.SetObject(null);
				}
				break;
			case "Stats": returnValue.SetObject(effect.Stats.ScriptStats); break;
			case "IsPositive": returnValue.SetInt(effect.IsPositive ? 1 : 0); break;

			default:
				AttributeModifierType type = AttributeModifierType.Value;

				// "attack_percent" becomes attribute "attack" with the Percent type; a name
				// without the suffix keeps the Value type.
				if (name.EndsWith(PERCENT_MODIFIER_SUFFIX))
				{
					type = AttributeModifierType.Percent;
					name = name.Remove(name.IndexOf(PERCENT_MODIFIER_SUFFIX));
				}

				Attribute attribute = effect.Entity.Simulation.AttributeDefinitions.GetAttribute(name);

				// The loop does not stop at a match, so with several matching modifiers the last
				// one wins; with none, returnValue is left untouched.
				for (int i = 0; i < effect.AttributeModifiers.Count; i++)
				{
					if (effect.AttributeModifiers[i].Attribute == attribute && effect.AttributeModifiers[i].Type == type)
					{
						returnValue.SetInt(effect.AttributeModifiers[i].Amount);
					}
				}
				break;
			}
		}

		public void SetVariableValue (string name, Variable value)
		{
			switch (name)
			{
			default:
				AttributeModifierType type = AttributeModifierType.Value;
				
				if (name.EndsWith(PERCENT_MODIFIER_SUFFIX))
				{
					type = AttributeModifierType.Percent;
					name = name.Remove(name.IndexOf(PERCENT_MODIFIER_SUFFIX));
				}

				Attribute attribute = effect.Entity.Simulation.AttributeDefinitions.GetAttribute(name);

				// Each assignment appends a modifier instead of replacing one, so assigning twice
				// leaves two entries and reads report the later one.
				effect.AttributeModifiers.Add(new AttributeModifier(attribute, type, value.GetInt()));

				break;
			}
		}

		public void CallFunction (string name, Process process, Stack stack, Variable returnValue)
		{
			switch (name)
			{
			case "GetStatValue": returnValue.SetInt(effect.GetStatValue(stack.GetVarString (0))); break;
			case "CanReact": 
				// Example: a reaction chance of 30 succeeds for rolls 70–99 out of 0–99, which is
				// 30 in 100. A chance of 0 never succeeds, and 100 or more always does.
				int reactionChance = Effect.GetAttributeModifierValue(effect.Entity.Simulation.AttributeDefinitions.ReactionChanceAttribute);
				int random = Effect.Entity.Simulation.Random.Range(0, 100);
				returnValue.SetInt(random >= (100 - reactionChance) ? 1 : 0);
				break;
			}
		}
	}
}
