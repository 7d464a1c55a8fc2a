/*
 * An effect on an entity. It carries attribute modifiers that Entity adds to its modifier set,
 * along with stats, a duration and an optional script program. Three script hooks are found by
 * signature when the effect is built. The creation hook runs immediately in the constructor, the
 * turn-start hook runs at each of the owner's self turn starts, and the reaction hook runs when
 * the owner reacts to another team's action. A turn start ticks the duration, opens an
 * effect-applied step and runs the script inside an actions block. It then applies the collected
 * actions to their targets and lets the simulation react to any kills.
 */
using ScriptLanguage;
using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TurnBattleSimulation
{
    public class EntityEffect
    {
        /// <summary>
        /// These strings are signature keys passed to FindFunction, so a hook is found only if the
        /// script's function matches the text exactly.
        /// </summary>
        public const string SCRIPT_FUNCTION_NAME_ON_EFFECT_CREATED = "void#OnEffectCreated(Entity,Effect,Utils)";
        public const string SCRIPT_FUNCTION_NAME_ON_EFFECT_TURN_STARTED = "void#OnEffectTurnStarted(Entity,Effect,Utils)";
        public const string SCRIPT_FUNCTION_NAME_ON_EFFECT_REACTION = "void#OnEffectReaction(Entity,Effect,Action,Utils)";

        private Entity entity;
        private string id;
        /// <summary>
        /// This is the configuration's own list instance, shared by every effect built from that
        /// configuration. Entity adds and removes these same modifier instances.
        /// </summary>
        private List<AttributeModifier> attributeModifiers;
        private Stats stats;
        /// <summary>
        /// Counts down once per owner self turn, and only for non-passive effects.
        /// </summary>
        private int remainingDuration;
        private ProgramDefinition scriptProgram;
        private Entity caster;

        private Function onEffectTurnStartedFunction;
        private Function onEffectReactionFunction;
        private Function onEffectCreatedFunction;

        private ScriptEntityEffect scriptEntityEffect;

        private bool isPositive;
        private bool isPassive;

        /// <summary>
        /// The caster defaults to null, which makes every action from this effect count as
        /// same-team when it is applied.
        /// </summary>
        public EntityEffect(Entity entity, EntityEffectConfiguration configuration, Entity caster = null)
        {
            this.entity = entity;
            this.id = configuration.id;
            this.attributeModifiers = configuration.attributeModifiers;
            this.stats = configuration.stats;
            this.remainingDuration = configuration.duration;
            this.scriptEntityEffect = new ScriptEntityEffect(this);
            this.caster = caster;
            this.scriptProgram = configuration.scriptProgram;
            this.isPositive = configuration.isPositive;
            this.isPassive = configuration.isPassive;

            if (scriptProgram != null)
            {
                onEffectCreatedFunction = scriptProgram.FindFunction(SCRIPT_FUNCTION_NAME_ON_EFFECT_CREATED);
                onEffectTurnStartedFunction = scriptProgram.FindFunction(SCRIPT_FUNCTION_NAME_ON_EFFECT_TURN_STARTED);
                onEffectReactionFunction = scriptProgram.FindFunction(SCRIPT_FUNCTION_NAME_ON_EFFECT_REACTION);

                // The error is only logged; the effect is still created and simply runs no script.
                if (onEffectCreatedFunction == null && onEffectTurnStartedFunction == null && onEffectReactionFunction == null)
                {
                    Debug.LogError("No effect related functions found in script " + scriptProgram.Id);
                }
            }

            // Runs before Entity.AddEffect adds this effect, so the script sees the entity without
            // this effect's modifiers.
            if (onEffectCreatedFunction != null)
            {
                ScriptLanguageUtils.CallFunction(scriptProgram, onEffectCreatedFunction, new Variable(entity.ScriptEntity), new Variable(scriptEntityEffect), new Variable(entity.Simulation.ScriptUtils));
            }
        }

        public Entity Entity
        {
            get
            {
                return entity;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
        }

        public Entity Caster
        {
            get
            {
                return caster;
            }
        }

        public List<AttributeModifier> AttributeModifiers
        {
            get
            {
                return attributeModifiers;
            }
        }

        public int RemainingDuration
        {
            get
            {
                // The fixed 99 keeps Entity's check for zero remaining duration from ever removing
                // a passive effect.
                return isPassive ? 99 : remainingDuration;
            }
        }

        public bool IsPassive
        {
            get
            {
                return isPassive;
            }
        }

        public bool IsPositive
        {
            get
            {
                return isPositive;
            }
        }

        public ScriptEntityEffect ScriptEntityEffect
        {
            get
            {
                return scriptEntityEffect;
            }
        }

        public Stats Stats
        {
            get
            {
                return stats;
            }
        }

        public int GetStatValue(string id)
        {
            return stats.GetValue(id);
        }

        public void OnSelfTurnStarted()
        {
            // Duration 0 stays 0. An effect with duration 2 reaches 1 on the next self turn and 0
            // on the one after. It still runs its turn-start script on that last tick, and Entity
            // then removes it.
            if (!IsPassive && remainingDuration > 0)
            {
                remainingDuration--;
            }
            // The final argument marks this as the effect's last application.
            SimulationStep step = entity.Simulation.Steps.StartEffectApplied(entity, this, !IsPassive && remainingDuration == 0);

            if (onEffectTurnStartedFunction != null)
            {
                EntityActions actions = entity.Simulation.Steps.StartActions();
                ScriptLanguageUtils.CallFunction(scriptProgram, onEffectTurnStartedFunction, new Variable(entity.ScriptEntity), new Variable(scriptEntityEffect), new Variable(entity.Simulation.ScriptUtils));

                for (int i = 0; i < actions.Actions.Count; i++)
                {
                    EntityAction action = actions.Actions[i];

                    // An action is applied directly when the caster is null or on the target's
                    // team. Otherwise the target's effects build a reaction first.
                    action.Target.ApplyAction(action, Caster == null || Caster.Team == action.Target.Team);
                }
                entity.Simulation.Steps.EndActions();
            }

            entity.Simulation.Steps.EndEffectApplied();
            // Runs after all steps are closed so kills caused by this tick are handled once.
            entity.Simulation.ReactToAnyEntityKilledAfterStep(step);
        }

        /// <summary>
        /// Sums only flat Value modifiers for the attribute; percent modifiers are ignored.
        /// </summary>
        public int GetAttributeModifierValue(Attribute attribute)
        {
            int value = 0;
            for (int i = 0; i < AttributeModifiers.Count; i++)
            {
                if (AttributeModifiers[i].Attribute == attribute && AttributeModifiers[i].Type == AttributeModifierType.Value)
                {
                    value = value + AttributeModifiers[i].Amount;
                }
            }
            return value;
        }

        /// <summary>
        /// Does nothing when the script has no reaction hook.
        /// </summary>
        public void React(EntityAction reaction)
        {
            if (onEffectReactionFunction != null)
            {
                ScriptLanguageUtils.CallFunction(scriptProgram, onEffectReactionFunction, new Variable(entity.ScriptEntity), new Variable(scriptEntityEffect), new Variable(reaction.ScriptEntityAction), new Variable(entity.Simulation.ScriptUtils));
            }
        }
    }
}
