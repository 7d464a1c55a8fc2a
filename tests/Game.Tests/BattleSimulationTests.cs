/*
 * Runs a headless turn-based battle through the TurnBattleSimulation types and checks the result.
 * Attributes, Skill and Hero build attribute definitions, scripted skills and heroes into a
 * configuration. NewBattle puts four heroes into one phase with a chosen random seed. RunToEnd
 * drives Start and then ProcessTurn, declines every revive offer, and returns the text of each
 * step. The first test runs the same seed twice and compares both logs. The second stops at the
 * first wipe, revives the player side, and expects the next wipe to end the battle with an enemy
 * win.
 */
using System.Collections.Generic;
using System.Text;
using TurnBattleSimulation;
using Xunit;

/// <summary>
/// xUnit runs tests in one collection one after another, not in parallel. These tests share the
/// ScriptFactory singleton and its cache, which NewBattle clears.
/// </summary>
[Collection("Engine")]
public class BattleSimulationTests
{
	/// <summary>
	/// Each battle gets a fresh set of definitions: eleven named core attributes, then six more ids
	/// that all get 0, 100 and 0.
	/// </summary>
	static AttributeDefinitions Attributes()
	{
		var attributes = new List<Attribute>
		{
			new Attribute(AttributeDefinitions.ATTRIBUTE_HEALTH, 0, 100000, 0),
			new Attribute(AttributeDefinitions.ATTRIBUTE_MAX_HEALTH, 1, 100000, 1000),
			new Attribute(AttributeDefinitions.ATTRIBUTE_DAMAGE, 0, 100000, 100),
			new Attribute(AttributeDefinitions.ATTRIBUTE_ACTION_POINTS, 0, 100, 0),
			new Attribute(AttributeDefinitions.ATTRIBUTE_ACTION_POINTS_RECOVERY_PER_TURN, 1, 1000, 10),
			new Attribute(AttributeDefinitions.ATTRIBUTE_ACTION_POINTS_COST, 0, 100, 100),
			new Attribute(AttributeDefinitions.ATTRIBUTE_COOLDOWN, 0, 100, 1),
			new Attribute(AttributeDefinitions.ATTRIBUTE_NUMBER_OF_ATTACKS, 1, 10, 1),
			new Attribute(AttributeDefinitions.ATTRIBUTE_DEFENSE, 0, 100000, 0),
			new Attribute(AttributeDefinitions.ATTRIBUTE_CRITICAL_CHANCE, 0, 100, 10),
			new Attribute(AttributeDefinitions.ATTRIBUTE_CRITICAL_DAMAGE, 0, 1000, 50),
		};
		foreach (string id in new[] { "reactionChance", "silence", "cannotBeHealed", "sleep", "taunt", "stun" })
			attributes.Add(new Attribute(id, 0, 100, 0));
		return new AttributeDefinitions(attributes);
	}

	static EntitySkillConfiguration Skill(SimulationConfiguration config, string id, string scriptId, SkillCategory category, EntitySkillTargetTeam targetTeam, int cooldown, string stats)
	{
		var skill = new EntitySkillConfiguration { id = id, skillCategory = category, targetTeam = targetTeam, cooldown = cooldown, stats = Stats.FromString(stats) };
		// Every skill's cost is the maxValue of the cost attribute, so changing that attribute's
		// definition changes what each skill costs.
		skill.actionPointsCost = config.attributeDefinitions.ActionPointsCostAttribute.maxValue;
		// config.scriptUtils is read here, so it must be assigned before any hero is built, as
		// NewBattle does.
		skill.scriptPrograms.Add(MonoBehaviorSingleton<ScriptFactory>.Instance.GetScriptProgram(scriptId, config.scriptUtils));
		return skill;
	}

	static EntityConfiguration Hero(SimulationConfiguration config, int id, EntityTeam team, string faction, string goodAgainst, int health, int damage, int speed, bool healer)
	{
		AttributeDefinitions defs = config.attributeDefinitions;
		var hero = new EntityConfiguration { id = id, team = team, faction = faction, validTarget = true };
		hero.factionEntry = new FactionEntry { Id = faction, GoodAgainst = goodAgainst };
		hero.startingValues.Add(new AttributeValue(defs.MaxHealthAttribute, health));
		hero.startingValues.Add(new AttributeValue(defs.DamageAttribute, damage));
		hero.startingValues.Add(new AttributeValue(defs.ActionPointsRecoveryPerTurnAttribute, speed));
		// Every hero gets a basic attack on the opposing team with cooldown 1. Healers also get a
		// heal on their own team with cooldown 3 and a healPercent of 40.
		hero.skills.Add(Skill(config, "attack", "BasicAttack", SkillCategory.Attack, EntitySkillTargetTeam.OpponentTeam, 1, ""));
		if (healer)
			hero.skills.Add(Skill(config, "heal", "Heal", SkillCategory.Heal, EntitySkillTargetTeam.Team, 3, "healPercent:40"));
		return hero;
	}

	// Two heroes a side, one of them a healer, as the cheats screen's test battle sets them up.
	static Simulation NewBattle(int seed, int playerHealth = 900)
	{
		// Emptying the cache first means each battle gets script programs built for it, not ones
		// kept from an earlier battle or test.
		MonoBehaviorSingleton<ScriptFactory>.Instance.ClearCache();
		var config = new SimulationConfiguration { attributeDefinitions = Attributes(), randomSeed = seed };
		config.scriptUtils = new SimulationScriptUtils(config.attributeDefinitions);
		var phase = new SimulationPhaseConfiguration { id = "wave1" };
		phase.entities.Add(Hero(config, 1, EntityTeam.Player, "Faction1", "Faction2", playerHealth, 100, 12, false));
		// Integer arithmetic: the default 900 gives this healer 700 health, and 90 gives 70.
		phase.entities.Add(Hero(config, 2, EntityTeam.Player, "Faction2", "Faction3", playerHealth * 7 / 9, 60, 10, true));
		phase.entities.Add(Hero(config, 3, EntityTeam.Enemy, "Faction2", "Faction3", 1000, 110, 11, false));
		phase.entities.Add(Hero(config, 4, EntityTeam.Enemy, "Faction1", "Faction2", 800, 70, 9, true));
		config.phases.Add(phase);
		return new Simulation(config);
	}

	static string RunToEnd(Simulation simulation)
	{
		var log = new StringBuilder();
		// Start's steps are logged too, so the comparison also covers how the battle opens.
		foreach (SimulationStep step in simulation.Start())
			log.AppendLine(step.ToString());
		// The 1000-turn cap keeps a battle that never ends from hanging the run. The first test's
		// Ended check then fails instead.
		for (int turns = 0; !simulation.Ended && turns < 1000; turns++)
		{
			// Each revive offer is declined, so this run never takes the revive path that the
			// second test covers.
			if (simulation.IsWaitingRevive)
				simulation.DontRevive();
			foreach (SimulationStep step in simulation.ProcessTurn())
				log.AppendLine(step.ToString());
		}
		return log.ToString();
	}

	[Fact]
	public void BattleWithScriptedSkillsEndsAndRepeatsForTheSameSeed()
	{
		Simulation first = NewBattle(3);
		string firstLog = RunToEnd(first);
		Simulation second = NewBattle(3);
		string secondLog = RunToEnd(second);

		Assert.True(first.Ended);
		Assert.Contains("Skill Used: attack", firstLog);
		Assert.Contains("Skill Used: heal", firstLog);
		Assert.Equal(first.EndStats.WinningTeam, second.EndStats.WinningTeam);
		Assert.Equal(first.Turn, second.Turn);
		// Matching logs show the run depends only on the seed, since the text of every step must
		// be equal.
		Assert.Equal(firstLog, secondLog);
	}

	[Fact]
	public void FirstWipeWaitsForReviveAndTheSecondEndsTheBattle()
	{
		// At 90 the players have 90 and 70 health against enemies with damage 110 and 70, so a
		// wipe should come within the 100-turn cap.
		Simulation simulation = NewBattle(3, 90);
		simulation.Start();
		for (int turns = 0; !simulation.IsWaitingRevive && turns < 100; turns++)
			simulation.ProcessTurn();

		Assert.True(simulation.IsWaitingRevive);
		Assert.False(simulation.Ended);
		simulation.Revive();
		// Revive must bring every player hero back to its max health.
		Assert.All(simulation.Entities.FindAll(e => e.Team == EntityTeam.Player), e => Assert.Equal(e.MaxHealth, e.Health));
		// This loop also stops on a second revive prompt. The assertions that follow then require
		// the second wipe to end the battle rather than wait.
		for (int turns = 0; !simulation.Ended && !simulation.IsWaitingRevive && turns < 100; turns++)
			simulation.ProcessTurn();
		Assert.True(simulation.Ended);
		Assert.Equal(EntityTeam.Enemy, simulation.EndStats.WinningTeam);
	}
}
