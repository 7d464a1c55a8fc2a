/*
 * Data for building an EntityEffect. The modifier list and stats are handed to each effect by
 * reference. Duration defaults to 1, so a non-passive effect is removed at the owner's next self
 * turn start.
 */
using ScriptLanguage.Shared;
using System.Collections.Generic;
using UnityEngine;

namespace TurnBattleSimulation
{
    public class EntityEffectConfiguration
    {
        public string id;
        public ProgramDefinition scriptProgram;
        public bool isPositive;
        public bool isPassive;

        public List<AttributeModifier> attributeModifiers = new List<AttributeModifier>();
        public Stats stats = new Stats();
        public int duration = 1;

        public EntityEffectConfiguration()
        {
        }
    }
}
