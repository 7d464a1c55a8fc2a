/*
 * Top-level data for a simulation run. It holds the attribute definitions, script utilities, a
 * random seed with a fixed default, a tutorial flag off by default, and an ordered list of phases,
 * each listing its entities.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TurnBattleSimulation
{
    public class SimulationConfiguration
    {
        public AttributeDefinitions attributeDefinitions;
        public SimulationScriptUtils scriptUtils;
        public int randomSeed = 31415;
        public bool tutorialBattle = false;
        public List<SimulationPhaseConfiguration> phases = new List<SimulationPhaseConfiguration>();
    }

    public class SimulationPhaseConfiguration
    {
        public string id;
        public List<EntityConfiguration> entities = new List<EntityConfiguration>();

        /// <summary>
        /// Returns true as soon as any entity has type Boss; an empty phase gives false.
        /// </summary>
        public bool HasBoss
        {
            get
            {
                for (int i = 0; i < entities.Count; i++)
                {
                    if (entities[i].type == EntityType.Boss)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
