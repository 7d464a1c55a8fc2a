/*
 * Sends the leader's accept and reject decisions on pending join requests and drops those requests
 * from the local guild data at once. After the response, it adds the members the server reports as
 * accepted to the local member list and returns them as an array.
 */
using System;
using System.Collections.Generic;

public class CmdAcceptRejectJoinGuildRequests : GuildCommand
	{
		public CmdAcceptRejectJoinGuildRequests(string[] acceptPlayerIds, string[] rejectPlayerIds, int serverTime) : base("guild_accept_reject_request_join")
		{
			Parameters.Add("acceptPlayerIds", ParametersUtil.EncodeStringArray(acceptPlayerIds));
			Parameters.Add("rejectPlayerIds", ParametersUtil.EncodeStringArray(rejectPlayerIds));
			Parameters.Add("serverTime", serverTime);

			if (GameData.Instance.PlayerData.GuildData != null)
			{
				// Both arrays must be non-null, because Array.IndexOf throws on null. With accept
				// [a], reject [b] and pending a, b, c, only c remains.
				GameData.Instance.PlayerData.GuildData.PendingJoinGuildRequests.RemoveAll(delegate(PendingJoinGuildRequestData x)
				{
					return Array.IndexOf(rejectPlayerIds, x.playerId) >= 0 || Array.IndexOf(acceptPlayerIds, x.playerId) >= 0;
				});
			}
		}

		protected override object OnResponseGuildCommandOk(Dictionary<string, object> responseParameters)
		{
			List<GuildMemberData> acceptedMembers = new List<GuildMemberData>();
			if (GameData.Instance.PlayerData.GuildData != null)
			{
				// The acceptedMembers entry must decode to a JSON array. Entries that FromJson
				// turns into null are skipped and not returned.
				System.Collections.ArrayList acceptedMembersJsons = (System.Collections.ArrayList)MiniJSON.jsonDecode((string)responseParameters["acceptedMembers"]);
				for (int i = 0; i < acceptedMembersJsons.Count; i++)
				{
					GuildMemberData newMember = GuildMemberData.FromJson(acceptedMembersJsons[i]);
					if (newMember != null)
					{
						GameData.Instance.PlayerData.GuildData.Members.Add(newMember);
						acceptedMembers.Add(newMember);
					}
				}
			}
			return acceptedMembers.ToArray();
		}
	}
