/*
 * Wraps one EntitySkill as the script type "Skill". CreateDefinition declares one int variable per
 * attribute, then fixed fields and three functions, and it looks up the already-registered "Stats"
 * definition, so that must be in the list first. GetVariableValue maps the fixed names to skill
 * properties and sends every other name to an attribute lookup through the owning simulation.
 * CallFunction forwards stat queries and runs a percentage roll with the simulation's Random.
 */
using System;
using System.Collections.Generic;
using ScriptLanguage.VirtualMachine;
using ScriptLanguage.Shared;

namespace TurnBattleSimulation
{
	public class ScriptEntitySkill : ScriptObject
	{
		private EntitySkill skill;

		public ScriptEntitySkill(EntitySkill skill)
		{
			this.skill = skill;
		}

		public static ScriptObjectDefinition CreateDefinition(AttributeDefinitions attributeDefinitions, List<ScriptObjectDefinition> scriptObjectDefinitions)
		{
            List<ScriptLanguage.Shared.VariableDefinition> variableDefinitions = new List<ScriptLanguage.Shared.VariableDefinition>();
			List<Function> functions = new List<Function>();
			List<ConstantDefinition> constants = new List<ConstantDefinition>();

            // Attribute ids become script variable names; if an id equals a fixed name such as
            // "Id", the fixed case in GetVariableValue answers first.
            for (int i = 0; i < attributeDefinitions.Attributes.Count; i++)
			{
                variableDefinitions.Add(new ScriptLanguage.Shared.VariableDefinition(DataType.DataTypeInt, attributeDefinitions.Attributes[i].id, true));
			}

            variableDefinitions.Add(new ScriptLanguage.Shared.VariableDefinition(DataType.DataTypeString, "Id", true));
            variableDefinitions.Add(new ScriptLanguage.Shared.VariableDefinition(DataType.DataTypeInt, "Cooldown", true));
            variableDefinitions.Add(new ScriptLanguage.Shared.VariableDefinition(DataType.DataTypeInt, "WaitingCooldown", true));
            variableDefinitions.Add(new ScriptLanguage.Shared.VariableDefinition(DataType.DataTypeInt, "ActionPointsCost", true));
            variableDefinitions.Add(new ScriptLanguage.Shared.VariableDefinition(DataType.DataTypeInt, "NumberOfAttacks", true));
            // Declared as int because the boolean is exposed as 1 or 0.
            variableDefinitions.Add(new ScriptLanguage.Shared.VariableDefinition(DataType.DataTypeInt, "IsPassive", true));
            // Find returns null when no "Stats" definition is registered, and reading DataType
            // would then throw NullReferenceException.
            variableDefinitions.Add(new ScriptLanguage.Shared.VariableDefinition(scriptObjectDefinitions.Find(x => x.Name == "Stats").DataType, "Stats", true));

			functions.Add(Function.CreateObjectFunction("int GetStatValue(string stat)", scriptObjectDefinitions));
            functions.Add(Function.CreateObjectFunction("int GetStatValueOptional(string stat, int defaultValue)", scriptObjectDefinitions));
            functions.Add(Function.CreateObjectFunction("int CanActivateByChance(string chanceName, int defaultValue)", scriptObjectDefinitions));

            return new ScriptObjectDefinition("Skill", variableDefinitions, functions, constants);
		}

		public ScriptObjectDefinition GetScriptObjectDefinition()
		{
			// The shared definition is reached through the skill's entity and simulation, so the
			// skill must already belong to an entity attached to a simulation.
			return skill.Entity.Simulation.ScriptUtils.skillObjectDefinition;
		}

		public EntitySkill Skill { get { return skill; } }

		public void GetVariableValue(string name, Variable returnValue)
		{
			switch (name)
			{
				case "Id":
					returnValue.SetString(skill.Id);
					break;
                case "Cooldown":
                    returnValue.SetInt(skill.Cooldown);
				    break;
                case "WaitingCooldown":
				    returnValue.SetInt(skill.WaitingCooldown);
				    break;
                case "ActionPointsCost":
				    returnValue.SetInt(skill.ActionPointsCost);
				    break;
                case "NumberOfAttacks":
				    returnValue.SetInt(skill.NumberOfAttacks);
				    break;
                case "Stats":
                    returnValue.SetObject(skill.Stats.ScriptStats);
                    break;
                case "IsPassive":
                    returnValue.SetInt(skill.IsPassive ? 1 : 0);
                    break;
                default:
                    // Any name not matched above is treated as an attribute id and resolved
                    // through the simulation's attribute definitions.
                    returnValue.SetInt(skill.GetAttributeValue(skill.Entity.Simulation.AttributeDefinitions.GetAttribute(name)));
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
                case "GetStatValue":
                    returnValue.SetInt(skill.GetStatValue(stack.GetVarString(0)));
                    break;
                case "GetStatValueOptional":
                    returnValue.SetInt(skill.GetStatValueOptional(stack.GetVarString(0), stack.GetVarInt(1)));
                    break;
                case "CanActivateByChance":
                    string chanceAttributeName = stack.GetVarString(0);
                    int defaultChance = stack.GetVarInt(1);
                    // The chance comes from the named stat, with the script's default passed as
                    // the fallback to GetStatValueOptional.
                    int chance = skill.GetStatValueOptional(chanceAttributeName, defaultChance);
                    int rand = skill.Entity.Simulation.Random.Range(0, 100);
                    // Succeeds when rand >= 100 - chance; for example, chance 30 needs a roll of
                    // 70 or more, chance 0 needs at least 100, and chance 100 or more passes on
                    // any non-negative roll.
                    returnValue.SetInt(rand >= 100-chance ? 1 : 0);
				    break;
			}
		}
	}
}
