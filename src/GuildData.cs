/*
 * Holds the client-side state of one guild, built by FromJson from a MiniJSON Hashtable and later
 * refreshed in place by UpdateFromData. Member, upgrade, request and help lists are public lists
 * that the methods scan linearly by player or upgrade id. AddMember and RemoveMember change
 * membership and recompute the total and average power ratings from Members. Upgrade state is
 * split between BoughtUpgrades and the LastUpgrade fields: StartUpgrade records the new level at
 * once, and capacity and shop queries read one level lower until server time reaches
 * LastUpgradeFinishTime.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuildData {
    public const int MAX_PENDING_REQUESTS = 20;

    public string Id;
    public string Name;
    public string Description;
    public string Logo;
    public string Country;
    public GuildMode Mode;
    public long MinimumPowerRating;
    public long AveragePowerRating;
    public long TotalPowerRating;
    public List<GuildBoughtUpgradeData> BoughtUpgrades = new List<GuildBoughtUpgradeData>();
    public int WarsWon;
    public int WarsLost;
    public int Currency;
    /// <summary>
    /// Null means the guild is not at war, because IsAtWar tests only this field.
    /// </summary>
    public string ActiveWarId;
    public int LastUpdateTime;
    public int MembersPowerRatingNUT;
    public string LastUpgradeId;
    public int LastUpgradeLevel;
    public int LastUpgradeFinishTime;
    public List<GuildMemberData> Members = new List<GuildMemberData>();
    public List<PendingJoinGuildRequestData> PendingJoinGuildRequests = new List<PendingJoinGuildRequestData>();
    public List<PendingInviteGuildRequestData> PendingInviteGuildRequests = new List<PendingInviteGuildRequestData>();
    /// <summary>
    /// Neither FromJson nor UpdateFromData assigns this. It counts as available only while its Id
    /// equals ActiveWarId, so data left from an earlier war is ignored.
    /// </summary>
    public GuildWarData ActiveWarData;
    public int LastHelpRequestId;
    public List<GuildHelpRequestData> HelpRequests = new List<GuildHelpRequestData>();

    public bool IsAtWar {
        get {
            return ActiveWarId != null;
        }
    }

    public bool IsWarDataAvailable {
        get {
            return IsAtWar && ActiveWarData != null && ActiveWarData.Id == ActiveWarId;
        }
    }

    /// <summary>
    /// True while at war but the war data is missing or stale. That is either no ActiveWarData
    /// matching ActiveWarId, or a Preparation or War state whose StateEndTime the game server's
    /// current time has reached. The second branch dereferences ActiveWarData only after
    /// IsWarDataAvailable has short-circuited on a null.
    /// </summary>
    public bool IsWarDataUpdating {
        get {
            return IsAtWar && (!IsWarDataAvailable || ((ActiveWarData.State == GuildWarState.Preparation || ActiveWarData.State == GuildWarState.War) && MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() >= ActiveWarData.StateEndTime));
        }
    }

    public string GetModeDescription() {
        return GetModeDescription(Mode);
    }

    /// <summary>
    /// Uses &gt;= so a guild holding more members than its current capacity also reads as full.
    /// </summary>
    public bool IsFull(int serverTime) {
        return Members.Count >= GetMaxMembers(serverTime);
    }

    /// <summary>
    /// The base GameConstants.MinGuildCapacity plus the Amount of the capacity upgrade. While that
    /// upgrade's next level is still building, the previous level's Amount is used. With no
    /// capacity upgrade, only the base applies.
    /// </summary>
    public int GetMaxMembers(int serverTime) {
        return GameConstants.MinGuildCapacity + GetBoughtUpgradeTypeAmount(GuildUpgradeType.GuildCapacity, serverTime);
    }

    /// <summary>
    /// Gives 0 when no shop upgrade has a completed level.
    /// </summary>
    public int GetShopLevel(int serverTime) {
        return GetBoughtUpgradeTypeAmount(GuildUpgradeType.GuildShop, serverTime);
    }

    public bool IsOwner(string playerId) {
        GuildMemberData member = GetMemberByPlayerId(playerId);
        return member != null && member.MemberType == GuildMemberType.Owner;
    }

    public bool IsAdmin(string playerId) {
        GuildMemberData member = GetMemberByPlayerId(playerId);
        return member != null && member.MemberType == GuildMemberType.Admin;
    }

    public bool IsAdminOrOwner(string playerId) {
        GuildMemberData member = GetMemberByPlayerId(playerId);
        return member != null && (member.MemberType == GuildMemberType.Admin || member.MemberType == GuildMemberType.Owner);
    }

    public bool IsPlayerInGuild(string playerId) {
        for (int i = 0; i < Members.Count; i++) {
            if (Members[i].PlayerId == playerId) {
                return true;
            }
        }
        return false;
    }

    public GuildHelpRequestData FindHelpRequestByRequestId(int requestId) {
        for (int i = 0; i < HelpRequests.Count; i++) {
            if (HelpRequests[i].requestId == requestId) {
                return HelpRequests[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps overwriting the match while walking the whole list. The result is the last entry in
    /// list order from this player that CanBeDeleted still rejects, or null.
    /// </summary>
    public GuildHelpRequestData FindLastHelpRequestByPlayerId(string playerId, int serverTime) {
        GuildHelpRequestData lastHelpRequest = null;
        for (int i = 0; i < HelpRequests.Count; i++) {
            if (HelpRequests[i].playerId == playerId && !HelpRequests[i].CanBeDeleted(serverTime)) {
                lastHelpRequest = HelpRequests[i];
            }
        }
        return lastHelpRequest;
    }

    public void ResetGuildHelp() {
        HelpRequests.Clear();
    }

    /// <summary>
    /// Negative amounts are logged and ignored; spending goes through RemoveCurrency.
    /// </summary>
    public void AddCurrency(int toAdd) {
        if (toAdd < 0) {
            Debug.LogError("Can't add negative value");
            return;
        }

        Currency += toAdd;
    }

    /// <summary>
    /// Negative amounts are logged and ignored. The balance is clamped at zero: with Currency 30,
    /// removing 50 leaves 0, not -20.
    /// </summary>
    public void RemoveCurrency(int toRemove) {
        if (toRemove < 0) {
            Debug.LogError("Can't remove negative value");
            return;
        }

        Currency -= toRemove;
        if (Currency < 0) {
            Currency = 0;
        }
    }

    /// <summary>
    /// Checks run in this order: room for one more member, then the minimum power rating, then
    /// duplicate membership, then Closed mode. The rating check applies only when
    /// validateRequirements is set and the minimum is above zero, and only then is
    /// player.GetPowerRating called. Closed mode rejects even when validateRequirements is false.
    /// </summary>
    public bool CanAddMember(PlayerData player, int serverTime, bool validateRequirements) {
        if (Members.Count + 1 > GetMaxMembers(serverTime)) {
            return false;
        } else if (validateRequirements && MinimumPowerRating > 0 && player.GetPowerRating() < MinimumPowerRating) {
            return false;
        } else if (IsPlayerInGuild(player.PlayerId)) {
            return false;
        } else if (Mode == GuildMode.Closed) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns null with no changes when CanAddMember refuses. The member is appended, so Position
    /// and LastPosition both get the old member count, e.g. 3 in a guild that had 3 members.
    /// MemberType stays at its default value. squad must be non-null because its Name becomes the
    /// member name.
    /// </summary>
    public GuildMemberData AddMember(PlayerData player, SquadData squad, int serverTime, bool validateRequirements) {
        if (CanAddMember(player, serverTime, validateRequirements)) {
            GuildMemberData newMember = new GuildMemberData();
            newMember.PlayerId = player.PlayerId;
            newMember.PowerRating = player.GetPowerRating();
            newMember.LastPosition = Members.Count;
    		newMember.Name = squad.Name;
            newMember.Position = Members.Count;
            Members.Add(newMember);
            UpdatePowerRating();

            return newMember;
        }
        return null;
    }

    /// <summary>
    /// When the leaving player is the owner, ownership passes to the admin with the highest
    /// PowerRating, or else to the normal member with the highest. Ties keep the earlier member in
    /// list order because the comparison is strict. The owner is neither admin nor normal, so it
    /// never picks itself, and a sole owner leaves nobody promoted.
    /// </summary>
    public void RemoveMember(string playerId) {
        if (IsOwner(playerId)) {
            GuildMemberData descendingMember = null;
            for (int i = 0; i < Members.Count; i++) {
                if (Members[i].MemberType == GuildMemberType.Admin) {
                    if (descendingMember == null || Members[i].PowerRating > descendingMember.PowerRating) {
                        descendingMember = Members[i];
                        continue;
                    }
                }
            }
            if (descendingMember == null) {
                for (int i = 0; i < Members.Count; i++) {
                    if (Members[i].MemberType == GuildMemberType.Normal) {
                        if (descendingMember == null || Members[i].PowerRating > descendingMember.PowerRating) {
                            descendingMember = Members[i];
                            continue;
                        }
                    }
                }
            }

            if (descendingMember != null) {
                descendingMember.MemberType = GuildMemberType.Owner;
            }
        }

        // Scans from the end and stops at the first hit, so only one entry is removed even if the
        // id appears twice.
        for (int i = Members.Count - 1; i >= 0; i--) {
            if (Members[i].PlayerId == playerId) {
                Members.RemoveAt(i);
                break;
            }
        }
        UpdatePowerRating();
    }

    /// <summary>
    /// Sorts Members by ascending PowerRating, so the lowest rating gets index 0. Each member's old
    /// Position moves into LastPosition before the new index is written, so the previous and
    /// current rank both stay readable.
    /// </summary>
    private void UpdatePositions() {
        Members.Sort(delegate(GuildMemberData o1, GuildMemberData o2) {
            if (o2.PowerRating > o1.PowerRating) {
                return -1;
            } else if (o2.PowerRating < o1.PowerRating) {
                return 1;
            } else {
                return 0;
            }
        });

        for (int i = 0; i < Members.Count; i++) {
            GuildMemberData member = Members[i];
            member.LastPosition = member.Position;
            member.Position = i;
        }
    }

    /// <summary>
    /// Both sums are long, and the average uses integer division: ratings 100 and 151 give a total
    /// of 251 and an average of 125. An empty member list leaves both at zero instead of dividing
    /// by zero.
    /// </summary>
    private void UpdatePowerRating() {
        AveragePowerRating = 0;
        TotalPowerRating = 0;

        for (int i = 0; i < Members.Count; i++) {
            TotalPowerRating += Members[i].PowerRating;
            AveragePowerRating += Members[i].PowerRating;
        }

        if (Members.Count > 0) {
            AveragePowerRating /= Members.Count;
        }
    }

    /// <summary>
    /// Unknown modes yield an empty string instead of a localized text.
    /// </summary>
    public static string GetModeDescription(GuildMode mode) {
        switch (mode) {
            case GuildMode.Open:
                return GUI3DLocalization.Instance.GetText("Texts", "GUILD_MODE_OPEN_DESCRIPTION");
            case GuildMode.InvitationOnly:
                return GUI3DLocalization.Instance.GetText("Texts", "GUILD_MODE_INVITATION_ONLY_DESCRIPTION");
            case GuildMode.Closed:
                return GUI3DLocalization.Instance.GetText("Texts", "GUILD_MODE_CLOSED_DESCRIPTION");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns the changed member, or null when the player is not in the guild. No check of the
    /// other members' roles is made.
    /// </summary>
    public GuildMemberData ChangeMemberType(string memberPlayerId, GuildMemberType memberType) {
        GuildMemberData member = GetMemberByPlayerId(memberPlayerId);
        if (member != null) {
            member.MemberType = memberType;
        }

        return member;
    }

    public GuildMemberData GetMemberByPlayerId(string playerId) {
        for (int i = 0; i < Members.Count; i++) {
            if (Members[i].PlayerId == playerId) {
                return Members[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Falls back to the player id itself when the player is not a member.
    /// </summary>
    public string GetMemberNameByPlayerId(string playerId) {
        for (int i = 0; i < Members.Count; i++) {
            if (Members[i].PlayerId == playerId) {
                return Members[i].Name;
            }
        }
        return playerId;
    }

    /// <summary>
    /// For a non-member, falls back to the first entry of the player portrait master list, or to an
    /// empty string when that list is empty.
    /// </summary>
    public string GetMemberPortraitIdByPlayerId(string playerId) {
        for (int i = 0; i < Members.Count; i++) {
            if (Members[i].PlayerId == playerId) {
                return Members[i].PortraitId;
            }
        }
        if (MasterList<PlayerPortraitsMasterList, PlayerPortraitEntry>.Instance.Entries.Count > 0) {
            return MasterList<PlayerPortraitsMasterList, PlayerPortraitEntry>.Instance.Entries[0].Id;
        }
        return string.Empty;
    }

    public PendingJoinGuildRequestData GetPendingJoinGuildRequestByPlayerId(string playerId) {
        //Return last request from playerId
        for (int i = PendingJoinGuildRequests.Count - 1; i >= 0; i--) {
            if (PendingJoinGuildRequests[i].playerId == playerId) {
                return PendingJoinGuildRequests[i];
            }
        }
        return null;
    }

    public PendingInviteGuildRequestData GetPendingInviteGuildRequestByPlayerId(string playerId) {
        //Return last request from playerId
        for (int i = PendingInviteGuildRequests.Count - 1; i >= 0; i--) {
            if (PendingInviteGuildRequests[i].playerId == playerId) {
                return PendingInviteGuildRequests[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Both lists are walked backwards so that RemoveAt never shifts an unvisited element into the
    /// index just checked.
    /// </summary>
    public void RemoveExpiredRequests(int serverTime) {
        for (int i = PendingJoinGuildRequests.Count - 1; i >= 0; i--) {
            if (PendingJoinGuildRequests[i].IsExpired(serverTime)) {
                PendingJoinGuildRequests.RemoveAt(i);
            }
        }
        for (int i = PendingInviteGuildRequests.Count - 1; i >= 0; i--) {
            if (PendingInviteGuildRequests[i].IsExpired(serverTime)) {
                PendingInviteGuildRequests.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns silently in three cases: this level or a higher one is already bought, any upgrade
    /// is still building, or the upgrade's own requirement check fails. Otherwise the level is
    /// recorded at once and the timer starts. For example, at server time 1000 with UpgradeTime
    /// 300, the upgrade stays in progress until 1300.
    /// </summary>
    public void StartUpgrade(GuildUpgradeEntry guildUpgrade, int serverTime) {
        if (IsBoughtUpgrade(guildUpgrade)) {
            return;
        }

        if (IsUpgradeInProgress(serverTime)) {
            return;
        }

        if (!guildUpgrade.ValidateRequirements(this, serverTime)) {
            return;
        }

        // An existing record for this id is raised to the new level instead of a second record
        // being added.
        bool found = false;
        for (int i = 0; i < BoughtUpgrades.Count; i++) {
            GuildBoughtUpgradeData boughtUpgrade = BoughtUpgrades[i];
            if (boughtUpgrade.UpgradeId == guildUpgrade.UpgradeId) {
                boughtUpgrade.UpgradeLevel = guildUpgrade.UpgradeLevel;
                found = true;
                break;
            }
        }

        if (!found) {
            GuildBoughtUpgradeData boughtUpgrade = new GuildBoughtUpgradeData();
            boughtUpgrade.UpgradeId = guildUpgrade.UpgradeId;
            boughtUpgrade.UpgradeLevel = guildUpgrade.UpgradeLevel;
            BoughtUpgrades.Add(boughtUpgrade);
        }

        LastUpgradeFinishTime = serverTime + guildUpgrade.UpgradeTime;
        LastUpgradeId = guildUpgrade.UpgradeId;
        LastUpgradeLevel = guildUpgrade.UpgradeLevel;
    }

    public bool IsBoughtUpgrade(GuildUpgradeEntry guildUpgrade) {
        return IsBoughtUpgrade(guildUpgrade.UpgradeId, guildUpgrade.UpgradeLevel);
    }

    /// <summary>
    /// Compares against the first record with this id. Any level at or below the recorded one
    /// counts as bought: with level 3 recorded, levels 1 to 3 return true. A level still building
    /// already counts, since StartUpgrade records it immediately.
    /// </summary>
    public bool IsBoughtUpgrade(string upgradeId, int upgradeLevel) {
        for (int i = 0; i < BoughtUpgrades.Count; i++) {
            if (BoughtUpgrades[i].UpgradeId == upgradeId) {
                return upgradeLevel <= BoughtUpgrades[i].UpgradeLevel;
            }
        }
        return false;
    }

    public int GetBoughtUpgradeLevel(string upgradeId) {
        for (int i = 0; i < BoughtUpgrades.Count; i++) {
            if (BoughtUpgrades[i].UpgradeId == upgradeId) {
                return BoughtUpgrades[i].UpgradeLevel;
            }
        }
        return -1;
    }

    public bool IsBoughtUpgradeInProgress(GuildUpgradeEntry guildUpgrade, int serverTime) {
        return IsBoughtUpgradeInProgress(guildUpgrade.UpgradeId, guildUpgrade.UpgradeLevel, serverTime);
    }

    /// <summary>
    /// Only the upgrade named by LastUpgradeId and LastUpgradeLevel can be in progress, and only
    /// while the timer runs.
    /// </summary>
    public bool IsBoughtUpgradeInProgress(string upgradeId, int upgradeLevel, int serverTime) {
        return IsUpgradeInProgress(serverTime) && LastUpgradeId == upgradeId && LastUpgradeLevel == upgradeLevel;
    }

    /// <summary>
    /// Looks up the master list entry for each record's level, stepping back one level when that
    /// exact level is still building. It returns the Amount of the first record whose entry has the
    /// requested type, without summing. For example, capacity recorded at level 2 but still
    /// building reads the level 1 entry, while a building level 0 steps to -1 and is skipped.
    /// </summary>
    public int GetBoughtUpgradeTypeAmount(GuildUpgradeType guildUpgradeType, int serverTime) {
        int amount = 0;
        for (int i = 0; i < BoughtUpgrades.Count; i++) {
            string upgradeId = BoughtUpgrades[i].UpgradeId;
            int upgradeLevel = BoughtUpgrades[i].UpgradeLevel;
            if (IsBoughtUpgradeInProgress(upgradeId, upgradeLevel, serverTime)) {
                upgradeLevel--;
            }

            if (upgradeLevel >= 0) {
                GuildUpgradeEntry guildUpgrade = MasterList<GuildUpgradeMasterList, GuildUpgradeEntry>.Instance.GetEntryByUpgradeIdAndLevel(upgradeId, upgradeLevel);
                if (guildUpgrade != null && guildUpgrade.Type == guildUpgradeType) {
                    amount = guildUpgrade.Amount;
                    break;
                }
            }
        }
        return amount;
    }

    /// <summary>
    /// Strict comparison, so at exactly LastUpgradeFinishTime the upgrade counts as finished. The
    /// default finish time of 0 means nothing is in progress for non-negative server times.
    /// </summary>
    public bool IsUpgradeInProgress(int serverTime) {
        return serverTime < LastUpgradeFinishTime;
    }

    /// <summary>
    /// Blocks only when this player already has an unexpired response lending the same hero id to a
    /// hero-type request. Expired responses and other heroes do not block.
    /// </summary>
    public bool CanRespondGuildHelpRequestWithHero(string playerId, int heroId, int serverTime) {
        for (int i = 0; i < HelpRequests.Count; i++) {
            GuildHelpRequestData helpRequest = HelpRequests[i];
            if (helpRequest.IsResponded() && helpRequest.response.playerId == playerId && !helpRequest.response.IsExpired(serverTime) && helpRequest.requestType == GuildHelpRequestType.Hero && helpRequest.response.hero != null && helpRequest.response.hero.Id == heroId) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Scalar fields are always overwritten. Each list is replaced by the update's own list object
    /// only when present, so a null list keeps the current one. Name, description and the power
    /// rating totals are not touched, even when Members is replaced.
    /// </summary>
    public void UpdateFromData(GuildUpdateData updateData) {
        Debug.Log("Updating GuildData - old update time: " + LastUpdateTime + " new update time: " + updateData.lu);

        Mode = updateData.mo;
        WarsWon = updateData.ww;
        WarsLost = updateData.wl;
        Currency = updateData.cu;
        LastUpgradeId = updateData.ui;
        LastUpgradeLevel = updateData.ul;
        LastUpgradeFinishTime = updateData.uf;
        ActiveWarId = updateData.aw;
        LastUpdateTime = updateData.lu;
        MembersPowerRatingNUT = updateData.hu;

        if (updateData.bu != null) {
            BoughtUpgrades = updateData.bu;
        }

        if (updateData.me != null) {
            Members = updateData.me;
        }

        if (updateData.pj != null) {
            PendingJoinGuildRequests = updateData.pj;
        }

        if (updateData.pi != null) {
            PendingInviteGuildRequests = updateData.pi;
        }

        if (updateData.hr != null) {
            HelpRequests = updateData.hr;
        }
    }

    /// <summary>
    /// Returns null unless given a Hashtable. Missing keys fall back to empty strings, zeros and
    /// empty lists, and Mode falls back to the enum's zero value. Nested entries that fail to parse
    /// are dropped rather than failing the whole guild.
    /// </summary>
    public static GuildData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable)) {
            return null;
        }
        Hashtable GuildDataJson = (Hashtable)jsonObj;

        GuildData GuildData = new GuildData();
        GuildData.Id = MiniJSONUtils.GetString(GuildDataJson, "Id", string.Empty);
        GuildData.Name = MiniJSONUtils.GetString(GuildDataJson, "Name", string.Empty);
        GuildData.Description = MiniJSONUtils.GetString(GuildDataJson, "Description", string.Empty);
        GuildData.Logo = MiniJSONUtils.GetString(GuildDataJson, "Logo", string.Empty);
        GuildData.Country = MiniJSONUtils.GetString(GuildDataJson, "Country", string.Empty);
        GuildData.Mode = (GuildMode)MiniJSONUtils.GetInt32(GuildDataJson, "Mode", 0);
        GuildData.MinimumPowerRating = MiniJSONUtils.GetInt64(GuildDataJson, "MinimumPowerRating", 0L);
        GuildData.AveragePowerRating = MiniJSONUtils.GetInt64(GuildDataJson, "AveragePowerRating", 0L);
        GuildData.TotalPowerRating = MiniJSONUtils.GetInt64(GuildDataJson, "TotalPowerRating", 0L);
        GuildData.WarsWon = MiniJSONUtils.GetInt32(GuildDataJson, "WarsWon", 0);
        GuildData.WarsLost = MiniJSONUtils.GetInt32(GuildDataJson, "WarsLost", 0);
        GuildData.Currency = MiniJSONUtils.GetInt32(GuildDataJson, "Currency", 0);
        GuildData.LastUpgradeId = MiniJSONUtils.GetString(GuildDataJson, "LastUpgradeId", string.Empty);
        GuildData.LastUpgradeLevel = MiniJSONUtils.GetInt32(GuildDataJson, "LastUpgradeLevel", 0);
        GuildData.LastUpgradeFinishTime = MiniJSONUtils.GetInt32(GuildDataJson, "LastUpgradeFinishTime", 0);
        GuildData.BoughtUpgrades = GuildBoughtUpgradeData.FromJsonArray(MiniJSONUtils.GetArrayList(GuildDataJson, "BoughtUpgrades", new ArrayList()));
        // Defaults to null rather than empty, since IsAtWar treats any non-null value, even an
        // empty string, as an active war.
        GuildData.ActiveWarId = MiniJSONUtils.GetString(GuildDataJson, "ActiveWarId", null);
        GuildData.LastUpdateTime = MiniJSONUtils.GetInt32(GuildDataJson, "LastUpdateTime", 0);
        GuildData.MembersPowerRatingNUT = MiniJSONUtils.GetInt32(GuildDataJson, "MembersPowerRatingNUT", 0);
        ArrayList members = MiniJSONUtils.GetArrayList(GuildDataJson, "Members", new ArrayList());
        for (int i = 0; i < members.Count; i++) {
            GuildMemberData member = GuildMemberData.FromJson(members[i]);
            if (member != null) {
                GuildData.Members.Add(member);
            }
        }
        ArrayList pendingJoinGuildRequests = MiniJSONUtils.GetArrayList(GuildDataJson, "PendingJoinGuildRequests", new ArrayList());
        for (int i = 0; i < pendingJoinGuildRequests.Count; i++) {
            PendingJoinGuildRequestData pendingJoinGuildRequest = PendingJoinGuildRequestData.FromJson(pendingJoinGuildRequests[i]);
            if (pendingJoinGuildRequest != null) {
                GuildData.PendingJoinGuildRequests.Add(pendingJoinGuildRequest);
            }
        }
        ArrayList pendingInviteGuildRequests = MiniJSONUtils.GetArrayList(GuildDataJson, "PendingInviteGuildRequests", new ArrayList());
        for (int i = 0; i < pendingInviteGuildRequests.Count; i++) {
            PendingInviteGuildRequestData pendingInviteGuildRequest = PendingInviteGuildRequestData.FromJson(pendingInviteGuildRequests[i]);
            if (pendingInviteGuildRequest != null) {
                GuildData.PendingInviteGuildRequests.Add(pendingInviteGuildRequest);
            }
        }
        GuildData.LastHelpRequestId = MiniJSONUtils.GetInt32(GuildDataJson, "LastHelpRequestId", 0);
        ArrayList helpRequests = MiniJSONUtils.GetArrayList(GuildDataJson, "HelpRequests", new ArrayList());
        for (int i = 0; i < helpRequests.Count; i++) {
            GuildHelpRequestData helpRequest = GuildHelpRequestData.FromJson(helpRequests[i]);
            if (helpRequest != null) {
                GuildData.HelpRequests.Add(helpRequest);
            }
        }

        return GuildData;
    }

    /// <summary>
    /// Returns null unless given an ArrayList; elements that are not Hashtables are skipped, so the
    /// result can be shorter than the input.
    /// </summary>
    public static List<GuildData> FromJsonArray(object jsonObj) {
        if (!(jsonObj is ArrayList)) {
            return null;
        }
        ArrayList array = (ArrayList)jsonObj;

        List<GuildData> GuildDatas = new List<GuildData>();
        for (int i = 0; i < array.Count; i++) {
            GuildData GuildData = GuildData.FromJson(array[i]);
            if (GuildData != null) {
                GuildDatas.Add(GuildData);
            }
        }

        return GuildDatas;
    }
}
