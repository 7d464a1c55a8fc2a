/*
 * Builds the full set of script type definitions for a battle simulation and also serves as the
 * "Utils" script object for team and entity queries. The constructor registers definitions in
 * dependency order: the standard library, Stats and DamageInfo, then Skill, Entity, EntityArray,
 * Action and Random, then constant-only types for teams, factions and action flags, and finally
 * Utils itself. SetSimulation must be called before scripts read Random or call a query, because
 * those use the simulation field. Each query filters simulation.Entities by IsValidTarget, plus
 * team and alive state where asked, and returns a new EntityArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;

namespace TurnBattleSimulation
{
	public class SimulationScriptUtils : ScriptObject
	{
		private ScriptObjectDefinition definition;
		private Simulation simulation;

		/// <summary>
		/// These public fields keep the registered definitions so wrappers can reuse them;
		/// ScriptEntitySkill reads skillObjectDefinition from here.
		/// </summary>
		public ScriptObjectDefinition entityObjectDefinition;
		public ScriptObjectDefinition skillObjectDefinition;
		public ScriptObjectDefinition effectObjectDefinition;
		public ScriptObjectDefinition entityTeamObjectDefinition;
        public ScriptObjectDefinition factionTypeObjectDefinition;
		public ScriptObjectDefinition actionObjectDefinition;
		public ScriptObjectDefinition actionFlagObjectDefinition;
		public ScriptObjectDefinition entityArrayObjectDefinition;
		public ScriptObjectDefinition effectArrayObjectDefinition;
		public List<ScriptObjectDefinition> scriptObjectDefinitions;

		public SimulationScriptUtils(AttributeDefinitions attributeDefinitions)
		{
			scriptObjectDefinitions = new List<ScriptObjectDefinition>();
			scriptObjectDefinitions.AddRange(ScriptLanguage.Libraries.StandardLibrary.GetStandardObjectDefinitions());
			scriptObjectDefinitions.Add(ScriptStats.CreateDefinition());
			scriptObjectDefinitions.Add(ScriptDamageInfo.CreateDefinition());
			// Skill is built after Stats is added, because its CreateDefinition looks up "Stats"
			// by name.
			skillObjectDefinition = ScriptEntitySkill.CreateDefinition(attributeDefinitions, scriptObjectDefinitions);
			scriptObjectDefinitions.Add(skillObjectDefinition);
            entityObjectDefinition = ScriptEntity.RegisterDefinition(this, attributeDefinitions, scriptObjectDefinitions);
			entityArrayObjectDefinition = ScriptEntityArray.CreateDefinition(scriptObjectDefinitions);
			// EntityArray is registered before Action and Utils, which can then name it in their
			// signatures.
			scriptObjectDefinitions.Add(entityArrayObjectDefinition);
			actionObjectDefinition = ScriptEntityAction.RegisterDefinition(attributeDefinitions, scriptObjectDefinitions);
			scriptObjectDefinitions.Add(Random.GetStaticDefinition());
			// Team constants carry the enum's integer values, which is why the Utils queries take
			// teams as int.
			entityTeamObjectDefinition = new ScriptObjectDefinition("EntityTeam", new List<VariableDefinition>(), new List<Function>(), new List<ConstantDefinition>(new ConstantDefinition[] { new ConstantDefinition("Enemy", (int)EntityTeam.Enemy), new ConstantDefinition("Player", (int)EntityTeam.Player) }));
			scriptObjectDefinitions.Add(entityTeamObjectDefinition);
            // Faction constants are strings equal to their own names.
            factionTypeObjectDefinition = new ScriptObjectDefinition("FactionType", new List<VariableDefinition>(), new List<Function>(), new List<ConstantDefinition>(new ConstantDefinition[] { new ConstantDefinition("Faction1", "Faction1"), new ConstantDefinition("Faction2", "Faction2"), new ConstantDefinition("Faction3", "Faction3") }));
            scriptObjectDefinitions.Add(factionTypeObjectDefinition);
			actionFlagObjectDefinition = new ScriptObjectDefinition("ActionFlag", new List<VariableDefinition>(), new List<Function>(), new List<ConstantDefinition>(new ConstantDefinition[] { new ConstantDefinition("Critical", (int)EntityActionFlags.Critical), new ConstantDefinition("Counterattack", (int)EntityActionFlags.Counterattack) }));
			scriptObjectDefinitions.Add(actionFlagObjectDefinition);
			// Utils is defined last so its signatures can refer to the types registered above.
			definition = CreateDefinition(scriptObjectDefinitions);
			scriptObjectDefinitions.Add(definition);
		}

		private static ScriptObjectDefinition CreateDefinition(List<ScriptObjectDefinition> scriptObjectDefinitions)
		{
			List<VariableDefinition> variableDefinitions = new List<VariableDefinition>();
			List<Function> functions = new List<Function>();
			List<ConstantDefinition> constants = new List<ConstantDefinition>();

			// The variable's type comes from the Random static definition, matching the
			// simulation.Random object returned in GetVariableValue.
			variableDefinitions.Add(new VariableDefinition(Random.GetStaticDefinition().DataType, "Random", false));
			functions.Add(Function.CreateObjectFunction("int OpponentTeam(int team)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("EntityArray AllEntities()", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("EntityArray Entities(int team)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("EntityArray EntitiesAlive(int team)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("EntityArray EntitiesDead(int team)", scriptObjectDefinitions));
			functions.Add(Function.CreateObjectFunction("Entity RandomEntityAlive(int team)", scriptObjectDefinitions));

			return new ScriptObjectDefinition("Utils", variableDefinitions, functions, constants);
		}

		public void SetSimulation(Simulation simulation)
		{
			this.simulation = simulation;
		}

		public ScriptObjectDefinition GetScriptObjectDefinition()
		{
			return definition;
		}

		public void GetVariableValue(string name, Variable returnValue)
		{
			switch (name)
			{
				case "Random":
					returnValue.SetObject(simulation.Random);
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
				case "OpponentTeam":
					// Player maps to Enemy and Enemy to Player; any other value returns 0.
					if (stack.GetVarInt(0) == (int)EntityTeam.Player) returnValue.SetInt((int)EntityTeam.Enemy);
					else if (stack.GetVarInt(0) == (int)EntityTeam.Enemy) returnValue.SetInt((int)EntityTeam.Player);
					else returnValue.SetInt(0);
					break;
				case "AllEntities":
					// ToArray copies the matching entities, so later changes to
					// simulation.Entities do not change which entities the returned array holds.
					returnValue.SetObject(new ScriptEntityArray(simulation.Entities.FindAll(x => x.IsValidTarget).ToArray(), entityArrayObjectDefinition));
					break;
				case "Entities":
					// The int is cast without a check; a value that matches no entity's Team gives
					// an empty array.
					EntityTeam team = (EntityTeam)stack.GetVarInt(0);
					returnValue.SetObject(new ScriptEntityArray(simulation.Entities.FindAll(x => x.IsValidTarget && x.Team == team).ToArray(), entityArrayObjectDefinition));
					break;
				case "EntitiesAlive":
					EntityTeam team2 = (EntityTeam)stack.GetVarInt(0);
					returnValue.SetObject(new ScriptEntityArray(simulation.Entities.FindAll(x => x.IsValidTarget && x.Team == team2 && x.Alive).ToArray(), entityArrayObjectDefinition));
					break;
				case "EntitiesDead":
					EntityTeam team3 = (EntityTeam)stack.GetVarInt(0);
					returnValue.SetObject(new ScriptEntityArray(simulation.Entities.FindAll(x => x.IsValidTarget && x.Team == team3 && !x.Alive).ToArray(), entityArrayObjectDefinition));
					break;
				case "RandomEntityAlive":
					EntityTeam team4 = (EntityTeam)stack.GetVarInt(0);
					// The candidates are the same ones EntitiesAlive would return.
					List<Entity> validTargets = simulation.Entities.FindAll(x => x.IsValidTarget && x.Team == team4 && x.Alive);
					Entity target = null;
					// An empty candidate list skips the draw and hands the script null.
					if (validTargets.Count > 0)
					{
						// Range(0, Count) is used as the index, so with three candidates it picks
						// index 0, 1 or 2.
						target = validTargets[simulation.Random.Range(0, validTargets.Count)];
					}

					if (target != null) returnValue.SetObject(target.ScriptEntity);
					else returnValue.SetObject(null);
					break;
			}
		}
	}
}
