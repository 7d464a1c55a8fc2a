// Stands in for the game's servers: the game server's commands by name.
using System.Collections.Generic;

namespace StandInServer
{
	/// <summary>
	/// Each group of commands (Commands/*.cs) adds its handlers here; a name with no handler is
	/// answered with status Error.
	/// </summary>
	public class CommandRegistry
	{
		private class Entry
		{
			public CommandHandler Handler;
			public bool NeedsSession;
		}

		private readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

		/// <summary>
		/// A command that needs a session runs only for the player whose login cookie the batch
		/// carries.
		/// </summary>
		public void Add(string name, CommandHandler handler, bool needsSession = true)
		{
			entries[name] = new Entry { Handler = handler, NeedsSession = needsSession };
		}

		public bool TryGet(string name, out CommandHandler handler, out bool needsSession)
		{
			Entry entry;
			if (name == null || !entries.TryGetValue(name, out entry))
			{
				handler = null;
				needsSession = false;
				return false;
			}
			handler = entry.Handler;
			needsSession = entry.NeedsSession;
			return true;
		}
	}
}
