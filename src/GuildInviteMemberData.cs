/*
 * Parses players offered for guild invitations, each with id, name, power rating and heroes, from
 * MiniJSON data.
 */
using System.Collections;
using System.Collections.Generic;

public class GuildInviteMemberData {
    public string PlayerId;
    public string Name;
    public long PowerRating;
    public HeroData[] Heroes;

    public static GuildInviteMemberData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable)) {
            return null;
        }
        Hashtable GuildInviteMemberDataJson = (Hashtable)jsonObj;

        GuildInviteMemberData GuildInviteMemberData = new GuildInviteMemberData();
        GuildInviteMemberData.PlayerId = MiniJSONUtils.GetString(GuildInviteMemberDataJson, "PlayerId", string.Empty);
        GuildInviteMemberData.Name = MiniJSONUtils.GetString(GuildInviteMemberDataJson, "Name", string.Empty);
        GuildInviteMemberData.PowerRating = MiniJSONUtils.GetInt64(GuildInviteMemberDataJson, "PowerRating", 0L);

        // A missing Heroes key gives an empty array, and entries that HeroData.FromJson returns
        // null for are dropped, so Heroes is never null after parsing.
        ArrayList heroesJson =MiniJSONUtils.GetArrayList(GuildInviteMemberDataJson, "Heroes", new ArrayList());
        List<HeroData> heroes = new List<HeroData>();
        for (int i = 0; i < heroesJson.Count; i++) {
            HeroData hero = HeroData.FromJson(heroesJson[i]);
            if (hero != null) {
                heroes.Add(hero);
            }
        }
        GuildInviteMemberData.Heroes = heroes.ToArray();

        return GuildInviteMemberData;
    }

    /// <summary>
    /// Returns null unless given an ArrayList; elements that do not parse are skipped.
    /// </summary>
    public static List<GuildInviteMemberData> FromJsonArray(object jsonObj) {
        if (!(jsonObj is ArrayList)) {
            return null;
        }
        ArrayList array = (ArrayList)jsonObj;

        List<GuildInviteMemberData> guildInviteMemberDatas = new List<GuildInviteMemberData>();
        for (int i = 0; i < array.Count; i++) {
            GuildInviteMemberData guildInviteMemberData = GuildInviteMemberData.FromJson(array[i]);
            if (guildInviteMemberData != null) {
                guildInviteMemberDatas.Add(guildInviteMemberData);
            }
        }

        return guildInviteMemberDatas;
    }
}
