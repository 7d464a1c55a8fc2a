/*
 * A combatant in the battle simulation, built from an EntityConfiguration. It keeps base attribute
 * values plus one modifier set fed by starting modifiers and by every active effect. Combat
 * queries such as damage, critical hits and status flags read attributes through those modifiers.
 * Health writes go through SetAttributeValue, which reports deaths to the simulation's steps and
 * end stats and caps health at MaxHealth. A self turn runs OnSelfTurnStarted, then an input set
 * with SetInput and consumed by HandleInput, then OnSelfTurnEnded. Actions from another team are
 * turned into a reaction filled by the effects before being applied.
 */
using System;
using System.Collections.Generic;

namespace TurnBattleSimulation
{
    public class Entity
    {
        private Simulation simulation;
        private int id;
        private int level;
        private HeroQuality quality;
        private string modelId;
        private EntityTeam team;
        private string faction;
        private FactionEntry factionEntry;
        private EntityInput input;
        /// <summary>
        /// Set to the turn number at each self turn start. ForceNextTurn sets it to -1.
        /// </summary>
        private int lastSelfTurn;
        /// <summary>
        /// Counts completed self turns and indexes the per-turn override array.
        /// </summary>
        private int selfTurnsCount = 0;
        private ScriptEntity scriptEntity;
        private string avatarId;
        private EntityType type;
        private bool validTarget;
        private bool isShiny;
        /// <summary>
        /// Entry k is applied when the (k+1)-th self turn ends. This may be null, and turns beyond
        /// its length apply nothing.
        /// </summary>
        private List<AttributeValue>[] startingValuesOverridesAfterEachSelfTurn;

        /// <summary>
        /// Combines the starting modifiers with the modifiers of every effect added through
        /// AddEffect. RemoveEffect and effect expiry take an effect's modifiers back out.
        /// </summary>
        private AttributeModifiers attributeModifiers = new AttributeModifiers();
        private AttributeValues attributeValues = new AttributeValues();
        private List<EntityEffect> effects = new List<EntityEffect>();
        private List<EntitySkill> skills = new List<EntitySkill>();

        public int turnOrderPriority;

        /// <summary>
        /// The order matters. Modifiers and effects are added first, then skills are built and base
        /// values are set. Passive skills then run on this entity alone, and finally health is
        /// reset to the modified MaxHealth.
        /// </summary>
        public Entity(Simulation simulation, EntityConfiguration configuration)
        {
            this.simulation = simulation;
            this.id = configuration.id;
            this.level = configuration.level;
            this.quality = configuration.quality;
            this.modelId = configuration.modelId;
            this.team = configuration.team;
            this.faction = configuration.faction;
            this.factionEntry = configuration.factionEntry;
            this.scriptEntity = new ScriptEntity(this);
            this.avatarId = configuration.avatarId;
            this.type = configuration.type;
            this.validTarget = configuration.validTarget;
            this.startingValuesOverridesAfterEachSelfTurn = configuration.startingValuesOverridesAfterEachSelfTurn;
            this.isShiny = configuration.isShiny;

            attributeModifiers.AddModifiers(configuration.startingModifiers);

            for (int i = 0; i < configuration.startingEffects.Count; i++)
            {
                AddEffect(configuration.startingEffects[i]);
            }

            for (int i = 0; i < configuration.skills.Count; i++)
            {
                skills.Add(new EntitySkill(this, configuration.skills[i]));
            }

            for (int i = 0; i < configuration.startingValues.Count; i++)
            {
                // Starting values go through SetAttributeValue, so a starting health value gets
                // the same capping as any later health write.
                SetAttributeValue(configuration.startingValues[i].Attribute, configuration.startingValues[i].Value);
            }

            //activate passives
            for (int i = 0; i < skills.Count; i++)
            {
                if (skills[i].IsPassive)
                {
                    skills[i].Use(new Entity[] { this }, false);
                }
            }

            //set health to max value in case any passive modified it
            SetAttributeValue(simulation.AttributeDefinitions.HealthAttribute, MaxHealth);
        }

        public int Id
        {
            get
            {
                return id;
            }
        }

        public int Level
        {
            get
            {
                return level;
            }
        }

        public HeroQuality Quality
        {
            get
            {
                return quality;
            }
        }

        public string ModelId
        {
            get
            {
                return modelId;
            }
        }

        public EntityTeam Team
        {
            get
            {
                return team;
            }
        }

        public string Faction
        {
            get
            {
                return faction;
            }
        }

        public FactionEntry FactionEntry
        {
            get
            {
                return factionEntry;
            }
        }

        public bool IsShiny
        {
            get
            {
                return isShiny;
            }
        }

        public List<EntityEffect> Effects
        {
            get
            {
                return effects;
            }
        }

        public List<EntitySkill> Skills
        {
            get
            {
                return skills;
            }
        }

        public Simulation Simulation
        {
            get
            {
                return simulation;
            }
        }

        /// <summary>
        /// True whenever no input is stored. HandleInput clears the input, so this is true again
        /// after each handled turn.
        /// </summary>
        public bool NeedsInput
        {
            get
            {
                return input == null;
            }
        }

        /// <summary>
        /// Read through modifiers, so a health modifier changes what Alive reports.
        /// </summary>
        public int Health
        {
            get
            {
                return GetAttributeValue(simulation.AttributeDefinitions.HealthAttribute);
            }
        }

        public int MaxHealth
        {
            get
            {
                return GetAttributeValue(simulation.AttributeDefinitions.MaxHealthAttribute);
            }
        }

        public int Damage
        {
            get
            {
                return GetAttributeValue(simulation.AttributeDefinitions.DamageAttribute);
            }
        }

        public int ActionPoints
        {
            get
            {
                return GetAttributeValue(simulation.AttributeDefinitions.ActionPointsAttribute);
            }
        }

        public int ActionPointsRecovery
        {
            get
            {
                return GetAttributeValue(Simulation.AttributeDefinitions.ActionPointsRecoveryPerTurnAttribute);
            }
        }

        /// <summary>
        /// This and the flags below it are attributes that count as active when their modified
        /// value is above zero. An effect can therefore switch them on through a modifier.
        /// </summary>
        public bool IsSilenced
        {
            get
            {
                return GetAttributeValue(simulation.AttributeDefinitions.SilenceAttribute) > 0;
            }
        }

        public bool CannotBeHealed
        {
            get
            {
                return GetAttributeValue(simulation.AttributeDefinitions.CannotBeHealedAttribute) > 0;
            }
        }

        public bool IsSleep
        {
            get
            {
                return GetAttributeValue(simulation.AttributeDefinitions.SleepAttribute) > 0;
            }
        }

        public bool IsTaunting
        {
            get
            {
                return GetAttributeValue(simulation.AttributeDefinitions.TauntAttribute) > 0;
            }
        }

        public bool IsStunned
        {
            get
            {
                return GetAttributeValue(simulation.AttributeDefinitions.StunAttribute) > 0;
            }
        }

        public bool ShouldSkilTurn
        {
            get
            {
                return IsSleep || IsStunned;
            }
        }

        /// <summary>
        /// Effects with a null caster, such as starting effects, never count as enemy effects.
        /// </summary>
        public bool HasEnemyEffect
        {
            get
            {
                for (int i = 0; i < effects.Count; i++)
                {
                    if (effects[i].Caster != null && effects[i].Caster.Team != this.Team)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool Alive
        {
            get
            {
                return (Health > 0);
            }
        }

        public int LastSelfTurn
        {
            get
            {
                return lastSelfTurn;
            }
        }

        public AttributeModifiers AttributeModifiers
        {
            get
            {
                return attributeModifiers;
            }
        }

        public ScriptEntity ScriptEntity
        {
            get
            {
                return scriptEntity;
            }
        }

        public string AvatarId
        {
            get
            {
                return avatarId;
            }
        }

        public EntityType Type
        {
            get
            {
                return type;
            }
        }

        public bool IsValidTarget
        {
            get
            {
                return validTarget;
            }
        }

        public bool IsAliveAndValidTarget
        {
            get
            {
                return Alive && IsValidTarget;
            }
        }

        /// <summary>
        /// Compares simulation.Random.Range(0, 100) with the modified critical chance attribute.
        /// Targets on the same team never receive a critical hit.
        /// </summary>
        public bool GetDamageCritical(Entity target)
        {
            if (target.team == this.Team)
            {
                //only consider damage critical if target is an enemy, even if entity is confused
                return false;
            }
            return this.Simulation.Random.Range(0, 100) < GetAttributeValue(this.Simulation.AttributeDefinitions.CriticalChanceAttribute);
        }

        public int GetDamageAgainst(Entity target, bool critical)
        {
            int baseDamage = GetAttributeValue(this.Simulation.AttributeDefinitions.DamageAttribute);
            return GetDamageAgainstWithBaseDamage(target, critical, baseDamage, false, false);
        }

        /// <summary>
        /// The roll bounds are 80% and 120% of the base damage plus one. For base 50 that is
        /// Range(40, 61). A roll of 52 with damagePercent 75 then gives 52*75/100 = 39, with
        /// integer truncation at each step.
        /// </summary>
        public int GetDamageAgainstWithBaseDamage(Entity target, bool critical, int baseDamage, bool ignoreDefense, bool ignoreFaction)
        {
            int damagePercent = GetFinalDamagePercent(this, target, critical, simulation.AttributeDefinitions, ignoreDefense, ignoreFaction);

            //this randomness is good for the players' point of view. Otherwise, a big attack against a tank could look weird
            int damage = this.Simulation.Random.Range(baseDamage * 80 / 100, baseDamage * 120 / 100 + 1);
            damage = (damage * damagePercent / 100);

            return damage;
        }

        /// <summary>
        /// The faction percent is applied first. A non-critical hit is then scaled by the defense
        /// reduction, while a critical hit skips defense and is scaled by 100 plus the critical
        /// damage. Example: faction 100 and defense giving 50 yields 50, while a critical hit with
        /// 50 critical damage yields 150. A null toEntity skips only the faction step.
        /// </summary>
        public static int GetFinalDamagePercent(Entity fromEntity, Entity toEntity, bool critical, AttributeDefinitions attributeDefinitions, bool ignoreDefense = false, bool ignoreFaction = false)
        {
            int damagePercent = 100;
            if (toEntity != null && !ignoreFaction)
            {
                damagePercent = Entity.GetDamagePercentAgainstFaction(fromEntity.FactionEntry, toEntity.FactionEntry);
            }
            if (!critical)
            {
                if (!ignoreDefense)
                {
                    int damageReductionPercent = Entity.GetDamageReductionPercent(fromEntity, toEntity, attributeDefinitions);
                    damagePercent = damagePercent * damageReductionPercent / 100;
                }
            }
            else
            {
                damagePercent = damagePercent * (100 + fromEntity.GetAttributeValue(attributeDefinitions.CriticalDamageAttribute)) / 100;
            }
            return damagePercent;
        }

        public static int GetDamageReductionPercent(Entity fromEntity, Entity toEntity, AttributeDefinitions attributeDefinitions)
        {
            int defense = toEntity.GetAttributeValue(attributeDefinitions.DefenseAttribute);

            /*
                slope = 100
                defense = 0 => 100 / 100 = 100%
                defense = slope => 100 / 200 = 50%
                defense = slope * 4 => 100 /500 = 20%
                defense == - slope * 2 => 100 / -100 = -100%
            */
            int percent = (GameConstants.DefenseCurveSlope * 100 / (GameConstants.DefenseCurveSlope + defense));
            return percent;
        }

        /// <summary>
        /// The first check wins, so if two factions are each good against the other, the attacker
        /// gets the good-target percent. Neither argument may be null.
        /// </summary>
        public static int GetDamagePercentAgainstFaction(FactionEntry fromFaction, FactionEntry toFaction)
        {
            if (fromFaction.GoodAgainst == toFaction.Id)
            {
                return GameConstants.DamagePercentAgainstGoodTarget;
            }
            else if (toFaction.GoodAgainst == fromFaction.Id)
            {
                return GameConstants.DamagePercentAgainstBadTarget;
            }
            return GameConstants.DamagePercentAgainstNeutralTarget;
        }

        public int GetAttributeValue(Attribute attribute)
        {
            return attributeValues.GetAttributeValue(attribute, attributeModifiers);
        }

        /// <summary>
        /// For health, a tutorial player is floored at half of MaxHealth using integer division
        /// (max 75 gives 37). A kill is registered only on the change from alive to a stored 0, so
        /// later writes at 0 do not register it again. A dead enemy's id goes to the player's
        /// stats, and any other team's goes to the enemy's stats. Health above MaxHealth is written
        /// back at MaxHealth. The value returned is the stored base value.
        /// </summary>
        public int SetAttributeValue(Attribute attribute, int value)
        {
            int actualValue;
            if (attribute == simulation.AttributeDefinitions.HealthAttribute)
            {
                bool wasAlive = this.Alive;
                actualValue = attributeValues.SetAttributeValue(attribute, value);
                if (this.Simulation.IsTutorialBattle && team == EntityTeam.Player && actualValue < this.MaxHealth / 2)
                {
                    actualValue = attributeValues.SetAttributeValue(attribute, this.MaxHealth / 2);
                }
                if (wasAlive && actualValue == 0)
                {
                    simulation.Steps.RegisterEntityKilled(this);

                    if (team == EntityTeam.Enemy)
                    {
                        simulation.EndStats.PlayerStats.KilledEnemiesId.Add(this.Id);
                    }
                    else
                    {
                        simulation.EndStats.EnemyStats.KilledEnemiesId.Add(this.Id);
                    }
                }
                else if (actualValue > MaxHealth)
                {
                    actualValue = attributeValues.SetAttributeValue(attribute, MaxHealth);
                }
            }
            else
            {
                actualValue = attributeValues.SetAttributeValue(attribute, value);
            }
            return actualValue;
        }

        /// <summary>
        /// Reads the current value through modifiers and stores that value plus the amount as the
        /// new base. Both readings are then written into the delta, whose Amount becomes the change
        /// that actually happened.
        /// </summary>
        public int ModifyAttributeValue(AttributeValueDelta delta)
        {
            int origValue = GetAttributeValue(delta.Attribute);
            int finalValue = SetAttributeValue(delta.Attribute, origValue + delta.Amount);
            delta.SetOriginalAndFinalValue(origValue, finalValue);
            return finalValue;
        }

        /// <summary>
        /// Same read-add-store as above, without recording anything.
        /// </summary>
        public int ModifyAttributeValue(Attribute attribute, int delta)
        {
            int origValue = GetAttributeValue(attribute);
            return SetAttributeValue(attribute, origValue + delta);
        }

        public void AddAttributeModifier(AttributeModifier modifier)
        {
            attributeModifiers.AddModifier(modifier);
        }

        public void RemoveAttributeModifier(AttributeModifier modifier)
        {
            attributeModifiers.RemoveModifier(modifier);
        }

        /// <summary>
        /// The effect has no caster, so HasEnemyEffect ignores it. Its creation script runs in the
        /// EntityEffect constructor, before the effect or its modifiers are on this entity.
        /// </summary>
        public EntityEffect AddEffect(EntityEffectConfiguration effectConfiguration)
        {
            return AddEffect(new EntityEffect(this, effectConfiguration, null));
        }

        /// <summary>
        /// The effect and its modifiers are added together. The same effect can be added more than
        /// once.
        /// </summary>
        public EntityEffect AddEffect(EntityEffect effect)
        {
            effects.Add(effect);
            attributeModifiers.AddModifiers(effect.AttributeModifiers);
            return effect;
        }

        /// <summary>
        /// Removes the effect's modifiers first, then the effect itself; each removes one matching
        /// entry.
        /// </summary>
        public void RemoveEffect(EntityEffect effect)
        {
            attributeModifiers.RemoveModifiers(effect.AttributeModifiers);
            effects.Remove(effect);
        }

        public bool HasEffect(string effectId)
        {
            for (int i = 0; i < effects.Count; i++)
            {
                if (effects[i].Id == effectId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The entity is not alive when revived, so this health write registers no kill before the
        /// revive step is recorded.
        /// </summary>
        public void Revive()
        {
            SetAttributeValue(simulation.AttributeDefinitions.HealthAttribute, MaxHealth);
            simulation.Steps.RegisterEntityRevived(this);
        }

        public void NewTurnStarted()
        {
        }

        /// <summary>
        /// Effects tick first, and their scripts may apply actions. The loop re-reads Count, so
        /// effects appended during the pass are ticked in that same pass. Expired effects are then
        /// swept out, and the skills are updated last.
        /// </summary>
        public void OnSelfTurnStarted(int turn)
        {
            this.lastSelfTurn = turn;
            for (int i = 0; i < effects.Count; i++)
            {
                effects[i].OnSelfTurnStarted();
            }

            // Walks backwards so RemoveAt does not shift unvisited entries. Passive effects report
            // 99 remaining and are never removed here.
            for (int i = effects.Count - 1; i >= 0; i--)
            {
                if (effects[i].RemainingDuration == 0)
                {
                    attributeModifiers.RemoveModifiers(effects[i].AttributeModifiers);
                    effects.RemoveAt(i);
                }
            }

            for (int i = 0; i < skills.Count; i++)
            {
                skills[i].OnSelfTurnStarted();
            }
        }

        /// <summary>
        /// With an override array of length 2, overrides run after the first and second self turns
        /// only. The counter still advances every turn, even when the array is null.
        /// </summary>
        public void OnSelfTurnEnded()
        {
            if (startingValuesOverridesAfterEachSelfTurn != null && selfTurnsCount < startingValuesOverridesAfterEachSelfTurn.Length)
            {
                for (int i = 0; i < startingValuesOverridesAfterEachSelfTurn[selfTurnsCount].Count; i++)
                {
                    SetAttributeValue(startingValuesOverridesAfterEachSelfTurn[selfTurnsCount][i].Attribute, startingValuesOverridesAfterEachSelfTurn[selfTurnsCount][i].Value);
                }
            }
            selfTurnsCount++;
        }

        /// <summary>
        /// A SkipTurn only needs to belong to this entity. A UseSkill also needs one of this
        /// entity's own skills, usable now, and between 1 and MaxTargetCount targets that the skill
        /// accepts.
        /// </summary>
        public bool IsValidInput(EntityInput input)
        {
            if (input == null)
            {
                return false;
            }
            if (input.entity != this)
            {
                return false;
            }
            if (input.type == EntityInputType.UseSkill)
            {
                if (input.skill == null || !skills.Contains(input.skill))
                {
                    return false;
                }
                if (!input.skill.CanBeUsed)
                {
                    return false;
                }
                if (input.targets == null || input.targets.Length == 0 || input.targets.Length > input.skill.MaxTargetCount)
                {
                    return false;
                }
                for (int i = 0; i < input.targets.Length; i++)
                {
                    if (!input.skill.IsValidTarget(input.targets[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// An invalid input is logged and dropped, and any input already stored is kept.
        /// </summary>
        public void SetInput(EntityInput input)
        {
            if (!IsValidInput(input))
            {
                SimulationLog.Error("Invalid input for " + id);
                return;
            }
            this.input = input;
        }

        /// <summary>
        /// The stored input is cleared after every call that finds one, including for input types
        /// not handled by the switch.
        /// </summary>
        public void HandleInput()
        {
            if (input == null)
            {
                SimulationLog.Error("Missing input for " + id);
                return;
            }

            switch (input.type)
            {
                case EntityInputType.SkipTurn:
                    // Subtracts the current modified action points, bringing the stored value down
                    // to the attribute's minimum or lower clamp.
                    ModifyAttributeValue(simulation.AttributeDefinitions.ActionPointsAttribute, -ActionPoints);
                    break;
                case EntityInputType.UseSkill:
                    input.skill.Use(input.targets, false);
                    break;
            }

            input = null;
        }

        public EntityAction ApplyAction(EntityAction action, bool actionIsFromSameTeam)
        {
            // For another team's action, the action argument is not read. The steps object starts
            // a reaction for this entity and each effect's script fills it. That reaction is what
            // gets applied and returned.
            if (!actionIsFromSameTeam)
            {
                EntityAction reaction = simulation.Steps.StartReaction(this);

                for (int i = 0; i < effects.Count; i++)
                {
                    effects[i].React(reaction);
                }
                simulation.Steps.EndReaction();

                ApplyReaction(reaction);

                return reaction;
            }
            else
            {
                ApplyReaction(action);
                return action;
            }
        }

        /// <summary>
        /// Deltas are applied first, then effects are removed, then effects are added. Each delta
        /// records its before and after values through ModifyAttributeValue.
        /// </summary>
        private void ApplyReaction(EntityAction reaction)
        {
            for (int i = 0; i < reaction.Deltas.Count; i++)
            {
                ModifyAttributeValue(reaction.Deltas[i]);
            }

            for (int i = 0; i < reaction.EffectsToRemove.Count; i++)
            {
                RemoveEffect(reaction.EffectsToRemove[i]);
            }

            for (int i = 0; i < reaction.EffectsToAdd.Count; i++)
            {
                AddEffect(reaction.EffectsToAdd[i]);
            }
        }

        /// <summary>
        /// Adds the attribute's maximum to the current value, and the stored value is then clamped
        /// to that maximum. With a maximum of 100 and 30 current this stores 100.
        /// </summary>
        public void ForceNextTurn()
        {
            lastSelfTurn = -1;
            ModifyAttributeValue(simulation.AttributeDefinitions.ActionPointsAttribute, simulation.AttributeDefinitions.ActionPointsAttribute.maxValue);
        }

        public void OnKilled()
        {
            for (int i = 0; i < skills.Count; i++)
            {
                skills[i].OnEntityKilled();
            }
        }

        /// <summary>
        /// The loop does not break, so the last non-passive skill with counter-attack functions
        /// wins. Without one it falls back to the first skill, which may be passive, and it returns
        /// null when there are no skills.
        /// </summary>
        public EntitySkill GetCounterAttackSkill()
        {
            EntitySkill counterAttackEntitySkill = null;
            for (int i = 0; i < skills.Count; i++)
            {
                if (!skills[i].IsPassive && skills[i].HasOnSkillCounterAttackFunctions)
                {
                    counterAttackEntitySkill = skills[i];
                }
            }

            if (counterAttackEntitySkill == null && skills.Count > 0)
            {
                counterAttackEntitySkill = skills[0];
            }
            return counterAttackEntitySkill;
        }
    }
}
