/*
 * Data describing one skill, which Entity's constructor wraps in an EntitySkill. The defaults give
 * a single-target skill aimed at the opposing team, with cooldown 1, starting cooldown 0, action
 * point cost 100 and one attack.
 */
using ScriptLanguage.Shared;
using System.Collections.Generic;
using UnityEngine;

namespace TurnBattleSimulation
{
    public class EntitySkillConfiguration
    {
        public string id;
        public SkillType skillType;
        public SkillCategory skillCategory;
        public int startingCooldown = 0;
        public int level = 0;
        public EntitySkillTargetTeam targetTeam = EntitySkillTargetTeam.OpponentTeam;
        public Stats stats = new Stats();
        public int maxTargetCount = 1;
        public int cooldown = 1;
        public int actionPointsCost = 100;

        public List<ProgramDefinition> scriptPrograms = new List<ProgramDefinition>();

        public int numberOfAttacks = 1;

        public EntitySkillConfiguration()
        {
        }
    }
}
