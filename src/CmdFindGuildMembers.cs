/*
 * Searches for players to invite by text and returns a GuildInviteMemberData list decoded from
 * data, or an empty list when data is missing or empty.
 */
using System.Collections.Generic;

public class CmdFindGuildMembers : GuildCommand
	{
		public CmdFindGuildMembers(string searchText) : base("guild_find_members")
		{
			Parameters.Add("searchText", searchText);
		}

		protected override object OnResponseGuildCommandOk(Dictionary<string, object> responseParameters)
		{
			List<GuildInviteMemberData> foundMembers = new List<GuildInviteMemberData>();
			if (responseParameters.ContainsKey("data"))
			{
				string foundMembersJson = (string)responseParameters["data"];
				if (!string.IsNullOrEmpty(foundMembersJson))
				{
					object foundMembersJsonValue = MiniJSON.jsonDecode(foundMembersJson);
					// Replaces the empty list with whatever FromJsonArray returns for the decoded
					// value.
					foundMembers = GuildInviteMemberData.FromJsonArray(foundMembersJsonValue);
				}
			}
			return foundMembers;
		}
	}
