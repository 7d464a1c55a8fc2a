/*
 * Exposes a simulation Entity to scripts. Reads come straight from the entity, while attribute
 * writes, damage, healing and effect changes are not applied here but registered through
 * entity.Simulation.Steps. RegisterDefinition builds the Entity type together with the Effect and
 * EffectArray types it depends on, and stores the latter two in utils for the wrappers to use.
 * Names that match no fixed field fall through to the attribute table in both reads and writes.
 */
using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;
using System.Collections.Generic;

namespace TurnBattleSimulation
{
	public class ScriptEntity : ScriptObject
	{
		private Entity entity;

		public ScriptEntity (Entity entity)
		{
			this.entity = entity;
		}

		public static ScriptObjectDefinition RegisterDefinition(SimulationScriptUtils utils, AttributeDefinitions attributeDefinitions, List<ScriptObjectDefinition> scriptObjectDefinitions)
		{
			var variableDefinitions = new List<VariableDefinition>();
			var functions = new List<Function>();
			var constants = new List<ConstantDefinition>();

			// The Entity definition is added to the list before its members are filled in so that
			// ScriptEntityEffect.CreateDefinition, which looks up "Entity" by name, can find it. A
			// "Stats" definition must already be in the list for the same reason.
			var entityDefinition = new ScriptObjectDefinition("Entity", variableDefinitions, functions, constants);
			scriptObjectDefinitions.Add(entityDefinition);
			
			utils.effectObjectDefinition = ScriptEntityEffect.CreateDefinition(attributeDefinitions, scriptObjectDefinitions);
			scriptObjectDefinitions.Add(utils.effectObjectDefinition);

			// EffectArray is registered here because the Effects and PassiveEffects fields below
			// look it up by name.
			utils.effectArrayObjectDefinition = ScriptEntityEffectArray.CreateDefinition(scriptObjectDefinitions);
			scriptObjectDefinitions.Add(utils.effectArrayObjectDefinition);
			
			for (int i = 0; i < attributeDefinitions.Attributes.Count; i++)
			{
				// The health attribute gets the same true flag as Id, Team and the other fixed
				// fields, while every other attribute gets false.
				variableDefinitions.Add(new VariableDefinition(DataType.DataTypeInt, attributeDefinitions.Attributes[i].id, attributeDefinitions.Attributes[i] == attributeDefinitions.HealthAttribute));
			}

			variableDefinitions.Add (new VariableDefinition (DataType.DataTypeInt, "Id", true));
			variableDefinitions.Add (new VariableDefinition (DataType.DataTypeInt, "Team", true));
			variableDefinitions.Add (new VariableDefinition (DataType.DataTypeInt, "OpponentTeam", true));
			variableDefinitions.Add (new VariableDefinition (DataType.DataTypeString, "Faction", true));
			variableDefinitions.Add (new VariableDefinition (DataType.DataTypeInt, "Alive", true));
			variableDefinitions.Add (new VariableDefinition (scriptObjectDefinitions.Find(x => x.Name == "EffectArray").DataType, "Effects", true));
			variableDefinitions.Add (new VariableDefinition (scriptObjectDefinitions.Find(x => x.Name == "EffectArray").DataType, "PassiveEffects", true));

			functions.Add(Function.CreateObjectFunction("Effect AddEffect(Entity caster, int passive, string effectId, int duration, Stats stats, int isPositive)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("void RemoveEffect(Effect effect)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("int RollCritical(Entity target)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("DamageInfo GetDamageAgainst(Entity target)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("DamageInfo GetDamageAgainstCritical(Entity target, int critical)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("DamageInfo GetDamageAgainstWithBaseDamage(Entity target, int baseDamage, int ignoreDefense, int ignoreFaction)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("void ForceNextTurn()", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("void DoDamage(int amount, int critical)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("void RecoverHealth(int amount)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("int GetMultiplierAgainstFaction(Entity target)", scriptObjectDefinitions));

			return entityDefinition;
		}

		public ScriptObjectDefinition GetScriptObjectDefinition ()
		{
			return entity.Simulation.ScriptUtils.entityObjectDefinition;
		}

		public void GetVariableValue (string name, Variable returnValue)
		{
			switch (name)
			{
			case "Id": returnValue.SetInt(entity.Id); break;
			case "Team":
				returnValue.SetInt((int)entity.Team);
				break;
			case "OpponentTeam":
				// Player maps to 2, Enemy to 1, and any other team to 0.
				if (entity.Team == EntityTeam.Player)
				{
					returnValue.SetInt(2);
				}
				else if (entity.Team == EntityTeam.Enemy)
				{
					returnValue.SetInt(1);
				}
				else
				{
					returnValue.SetInt(0);
				}
				break;
			case "Faction": returnValue.SetString(entity.Faction); break;
			case "Alive": returnValue.SetInt(entity.Alive ? 1 : 0); break;
			// Each read builds a new wrapper around a new list from FindAll, so a script holds a
			// snapshot: effects added or removed later do not show up in it.
			case "Effects": returnValue.SetObject(new ScriptEntityEffectArray(entity.Effects.FindAll(x => !x.IsPassive), entity.Simulation.ScriptUtils.effectArrayObjectDefinition)); break;
			case "PassiveEffects": returnValue.SetObject(new ScriptEntityEffectArray(entity.Effects.FindAll(x => x.IsPassive), entity.Simulation.ScriptUtils.effectArrayObjectDefinition)); break;

			default:
				// Any name not matched above is treated as an attribute id.
				returnValue.SetInt(entity.GetAttributeValue(entity.Simulation.AttributeDefinitions.GetAttribute(name)));
				break;
			} 
		}

		public void SetVariableValue (string name, Variable value)
		{
			switch (name)
			{
			default:
				Attribute attribute = entity.Simulation.AttributeDefinitions.GetAttribute(name);
				// Example: assigning 45 to an attribute whose value is 30 registers a change of
				// +15; the value is registered as a delta rather than written directly.
				entity.Simulation.Steps.RegisterAttributeValueChanged(entity, attribute, value.GetInt() - entity.GetAttributeValue(attribute));
				break;
			}
		}

		public void CallFunction (string name, Process process, Stack stack, Variable returnValue)
		{
			switch (name)
			{
			case "AddEffect": 
				EntityEffectConfiguration effectConfiguration = new EntityEffectConfiguration();
				// Arguments are read from the stack in signature order, from caster at index 0
				// through isPositive at index 5.
				Entity effectCaster = ((ScriptEntity)stack.GetVarObject(0)).entity;
				// Only exactly 1 counts as true for the passive and positive flags, so passing 2
				// counts as false.
				effectConfiguration.isPassive = stack.GetVarInt(1) == 1;
				effectConfiguration.id = stack.GetVarString(2);
				// Passive effects get a duration of 9999; other effects get one more than
				// requested, so a duration of 3 is stored as 4.
				effectConfiguration.duration = effectConfiguration.isPassive ? 9999 : stack.GetVarInt(3) + 1;
				effectConfiguration.stats = ((ScriptStats)stack.GetVarObject(4)).Stats;
				effectConfiguration.isPositive = stack.GetVarInt(5) == 1;
				// The effect keeps a reference to the program that is running now.
				effectConfiguration.scriptProgram = process.RunningProgram;

				EntityEffect entityEffect = new EntityEffect(entity, effectConfiguration, effectCaster);
				
				// The new effect is registered through Steps, and its script wrapper is returned
				// so the caller can read or modify it.
				entity.Simulation.Steps.RegisterEffectAdded(entity, entityEffect);
				returnValue.SetObject(entityEffect.ScriptEntityEffect);
				break;

			case "RemoveEffect": 
				ScriptEntityEffect removedScriptEntityEffect = (ScriptEntityEffect)stack.GetVarObject(0);
				entity.Simulation.Steps.RegisterEffectRemoved(entity, removedScriptEntityEffect.Effect);
				break;

			case "RollCritical":
				Entity criticalEntity = ((ScriptEntity)stack.GetVarObject (0)).entity;
				returnValue.SetInt(entity.GetDamageCritical(criticalEntity) ? 1 : 0);
				break;
			
			case "GetDamageAgainstWithBaseDamage": 
				Entity damageAgainstWithBaseDamageTarget = ((ScriptEntity)stack.GetVarObject (0)).entity;
				int baseDamage = stack.GetVarInt(1);
				int damageAgainstWithBaseDamageIgnoreDefense = stack.GetVarInt(2);
				int damageAgainstWithBaseDamageIgnoreFaction = stack.GetVarInt(3);
				ScriptDamageInfo damageAgainstWithBaseDamageInfo = new ScriptDamageInfo();
				// The critical roll happens first and is passed into the damage calculation, so
				// the returned amount and critical flag always agree.
				damageAgainstWithBaseDamageInfo.critical = entity.GetDamageCritical(damageAgainstWithBaseDamageTarget);
				// Each ignore flag counts only when it is exactly 1.
				damageAgainstWithBaseDamageInfo.amount = entity.GetDamageAgainstWithBaseDamage(damageAgainstWithBaseDamageTarget, damageAgainstWithBaseDamageInfo.critical, baseDamage, damageAgainstWithBaseDamageIgnoreDefense == 1, damageAgainstWithBaseDamageIgnoreFaction == 1);
				returnValue.SetObject(damageAgainstWithBaseDamageInfo);
				break;
				
			case "GetDamageAgainst": 
				Entity damageTarget = ((ScriptEntity)stack.GetVarObject (0)).entity;
				ScriptDamageInfo damageInfo = new ScriptDamageInfo();
				damageInfo.critical = entity.GetDamageCritical(damageTarget);
				damageInfo.amount = entity.GetDamageAgainst(damageTarget, damageInfo.critical);
				returnValue.SetObject(damageInfo);
				break;
			case "GetDamageAgainstCritical": 
				Entity damageCriticalTarget = ((ScriptEntity)stack.GetVarObject (0)).entity;
				// No roll here: any non-zero argument forces a critical.
				bool damageCriticalBool = stack.GetVarInt(1) != 0 ? true : false;
				ScriptDamageInfo damageCriticalInfo = new ScriptDamageInfo();
				damageCriticalInfo.critical = damageCriticalBool;
				damageCriticalInfo.amount = entity.GetDamageAgainst(damageCriticalTarget, damageCriticalInfo.critical);
				returnValue.SetObject(damageCriticalInfo);
				break;

			case "ForceNextTurn": 
				entity.ForceNextTurn();
				break;

			case "GetMultiplierAgainstFaction":
				Entity multiplierEntity = ((ScriptEntity)stack.GetVarObject (0)).entity;
				// Passes this entity's faction first and the target's faction second.
				returnValue.SetInt(Entity.GetDamagePercentAgainstFaction(entity.FactionEntry, multiplierEntity.FactionEntry));
				break;

			case "DoDamage": 
				int damageAmount = stack.GetVarInt(0);
				bool isCritical = stack.GetVarInt(1) != 0 ? true : false;
				// Zero or negative amounts are ignored, so DoDamage cannot heal.
				if (damageAmount > 0)
				{
					Attribute attribute = entity.Simulation.AttributeDefinitions.HealthAttribute;
					// Damage is registered as a negative health change, so 20 becomes −20, and the
					// critical flag is set on the action that Steps returns.
					EntityAction action = entity.Simulation.Steps.RegisterAttributeValueChanged(entity, attribute, -damageAmount);
					if (isCritical)
					{
						action.SetFlag(EntityActionFlags.Critical);
					}
				}
				break;

			case "RecoverHealth": 
				int healingAmount = stack.GetVarInt(0);
				if (healingAmount > 0)
				{
					Attribute attribute = entity.Simulation.AttributeDefinitions.HealthAttribute;
                    // Healing is skipped both for non-positive amounts and for entities marked
                    // CannotBeHealed, and the script is told nothing in either case.
                    if (!entity.CannotBeHealed)
                    {
                        entity.Simulation.Steps.RegisterAttributeValueChanged(entity, attribute, healingAmount);
                    }
				}
				break;
			default:
				break;
			}
		}
	}
}
