/*
 * Holds one guild member as stored in GuildData.Members: identity, power rating, role, rank
 * positions and hero sharing counts, parsed from a MiniJSON Hashtable.
 */
using System.Collections;

public class GuildMemberData {
    public string PlayerId;
    public string Name;
    public string PortraitId;
    public long PowerRating;
    /// <summary>
    /// GuildData's position sort writes the new index here and moves the old one into LastPosition;
    /// AddMember sets both to the member count at join time.
    /// </summary>
    public int Position;
    public int LastPosition;
    public GuildMemberType MemberType;
    public int HeroesShared;
    public int HeroesReceived;

    public string MemberTypeText {
        get {
            return GetMemberTypeName(MemberType);
        }
    }

    public static GuildMemberData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable)) {
            return null;
        }
        Hashtable GuildMemberDataJson = (Hashtable)jsonObj;

        // Missing keys default to empty strings and zeros, and MemberType falls back to the enum's
        // zero value.
        return new GuildMemberData {
            PlayerId = MiniJSONUtils.GetString(GuildMemberDataJson, "PlayerId", string.Empty),
            Name = MiniJSONUtils.GetString(GuildMemberDataJson, "Name", string.Empty),
            PortraitId = MiniJSONUtils.GetString(GuildMemberDataJson, "PortraitId", string.Empty),
            PowerRating = MiniJSONUtils.GetInt64(GuildMemberDataJson, "PowerRating", 0L),
            Position = MiniJSONUtils.GetInt32(GuildMemberDataJson, "Position", 0),
            LastPosition = MiniJSONUtils.GetInt32(GuildMemberDataJson, "LastPosition", 0),
            HeroesShared = MiniJSONUtils.GetInt32(GuildMemberDataJson, "HeroesShared", 0),
            HeroesReceived = MiniJSONUtils.GetInt32(GuildMemberDataJson, "HeroesReceived", 0),
            MemberType = (GuildMemberType)MiniJSONUtils.GetInt32(GuildMemberDataJson, "MemberType", 0)
        };
    }

    /// <summary>
    /// Localized role name from the Texts table, with an empty string for any value outside Normal,
    /// Admin and Owner.
    /// </summary>
    public static string GetMemberTypeName(GuildMemberType memberType) {
        switch (memberType) {
            case GuildMemberType.Normal:
                return GUI3DLocalization.Instance.GetText("Texts", "MemberTypeNormal", string.Empty);
            case GuildMemberType.Admin:
                return GUI3DLocalization.Instance.GetText("Texts", "MemberTypeAdmin", string.Empty);
            case GuildMemberType.Owner:
                return GUI3DLocalization.Instance.GetText("Texts", "MemberTypeOwner", string.Empty);
            default:
                return string.Empty;
        }
    }
}
