// Stands in for the game's servers: a command the game server refuses (answered with status Error).
using System;

namespace StandInServer
{
	public class CommandRefusedException : Exception
	{
		public CommandRefusedException(string message) : base(message)
		{
		}
	}
}
