/*
 * Plain data for one entity. Entity's constructor copies the scalar fields and consumes the lists
 * in order: modifiers, effects, skills, then starting values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TurnBattleSimulation
{
    public class EntityConfiguration
    {
        public int id;
        public int level;
        public HeroQuality quality;
        public string modelId;
        public EntityTeam team;
        public string faction;
        public FactionEntry factionEntry;
        public string avatarId;
        public EntityType type;
        public bool validTarget;
        public bool isShiny;

        public List<AttributeValue> startingValues = new List<AttributeValue>();
        /// <summary>
        /// The array is kept by reference. Entry k is applied after the entity's (k+1)-th self
        /// turn, and it may be null.
        /// </summary>
        public List<AttributeValue>[] startingValuesOverridesAfterEachSelfTurn;
        public AttributeModifiers startingModifiers = new AttributeModifiers();
        public List<EntityEffectConfiguration> startingEffects = new List<EntityEffectConfiguration>();
        public List<EntitySkillConfiguration> skills = new List<EntitySkillConfiguration>();

        public EntityConfiguration()
        {
        }
    }
}
