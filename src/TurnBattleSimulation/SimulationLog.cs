/*
 * Thin wrapper over Unity's Debug.Log and Debug.LogError; the entity overloads prefix the message
 * with the entity's id, and Info also with its team.
 */
using UnityEngine;

namespace TurnBattleSimulation
{
	public class SimulationLog
	{
		public SimulationLog()
		{
		}

		public static void Error( Entity entity, string message )
		{
			Error( entity.Id + " -> " + message );
		}

		public static void Error( string message )
		{
			Debug.LogError( message );
		}

		public static void Info( Entity entity, string message )
		{
			Info( entity.Team + " " + entity.Id + " -> " + message );
		}

		public static void Info( string message )
		{
			Debug.Log( message );
		}
	}
}
