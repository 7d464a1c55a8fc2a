/*
 * Changes a guild member's rank. The constructor sends the member id and type as an int and
 * updates the local guild at once; the response handler returns the member decoded from data, or
 * null when data is absent or empty.
 */
using System.Collections.Generic;

public class CmdChangeGuildMemberType : GuildCommand
	{
		public CmdChangeGuildMemberType(GuildMemberData guildMember, GuildMemberType memberType) : base("guild_change_member_type")
		{
			Parameters.Add("memberPlayerId", guildMember.PlayerId);
			Parameters.Add("memberType", (int)memberType);
			// GuildData is dereferenced without a check, so the player must be in a guild.
			GameData.Instance.PlayerData.GuildData.ChangeMemberType(guildMember.PlayerId, memberType);
		}

		protected override object OnResponseGuildCommandOk(Dictionary<string, object> responseParameters)
		{
			GuildMemberData member = null;
			if (responseParameters.ContainsKey("data"))
			{
				string memberJson = (string)responseParameters["data"];
				if (!string.IsNullOrEmpty(memberJson))
				{
					object memberJsonValue = MiniJSON.jsonDecode(memberJson);
					member = GuildMemberData.FromJson(memberJsonValue);
				}
			}
			return member;
		}
	}
