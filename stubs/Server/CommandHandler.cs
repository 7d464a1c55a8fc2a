// Stands in for the game's servers: the code that answers one game server command.
namespace StandInServer
{
	public delegate void CommandHandler(CommandContext context);
}
