/*
 * Describes a single-player campaign and answers whether the player may enter it and which of its
 * battles come next. Unlocked combines a win on the prerequisite campaign, a server weekday check
 * and a special-dungeon switch read from GameData. The battle lists come from
 * SinglePlayerMasterList, filtered by this campaign's Id and the difficulty, and
 * GetNextSinglePlayerEntry walks that list in order.
 */
using System.Collections;
using System.Collections.Generic;

public class CampaignEntry : MasterListEntry
{
    public string Name
    {
        get 
		{ 
			// Looks up the key Id + "_NAME" in the Campaigns table and falls back to the raw Id
			// text.
			return GUI3DLocalization.Instance.GetText("Campaigns", Id + "_NAME", Id);
		} 
    }
    public string Description;
    public string RuneSetId;
    public bool TutorialOnly;

    /// <summary>
    /// The Id of the campaign to win before this one can be unlocked.
    /// </summary>
    public string Requirement;
    public ServerDayOfWeek DayRequirement;

    public string Epilogue;
    public string Icon;
    public CampaignType CampaignType;

    public bool Unlocked
    {
        get
        {
            // An empty Requirement means there is no prerequisite campaign.
            bool unlocked = string.IsNullOrEmpty(Requirement) || GameData.Instance.PlayerData.SinglePlayerProgress.GetWon(Requirement);
            bool unlockedByDayRequirement = ValidateDay();
			// Normal campaigns always pass this check; SpecialDungeon ones need the player flag,
			// and any other type stays locked.
			bool unlockedByCampaignType = 
				CampaignType == CampaignType.Normal || 
					(CampaignType == CampaignType.SpecialDungeon && GameData.Instance.PlayerData.IsSpecialDungeonEnabled);
			
            return unlocked && unlockedByDayRequirement && unlockedByCampaignType;
        }
    }

    public List<SinglePlayerEntry> GetSinglePlayerEntries(SinglePlayerDifficulty difficulty)
    {
        return SinglePlayerMasterList.Instance.GetEntriesByCampaignIdAndDifficulty(Id, difficulty);
    }

    public List<SinglePlayerEntry> GetSinglePlayerEntriesUnlocked(SinglePlayerDifficulty difficulty)
    {
        if (Unlocked)
        {
            // A locked campaign yields an empty list rather than null, even if some of its battles
            // are unlocked on their own.
            return GetSinglePlayerEntries(difficulty).FindAll(x => x.Unlocked);
        }

        return new List<SinglePlayerEntry>();
    }

    public bool IsAllBattlesPlayed(SinglePlayerDifficulty difficulty)
    {
        // True when no unwon battle remains, and also when the battle list is null.
        return GetNextSinglePlayerEntry(difficulty) == null;
    }

    public bool ValidateDay()
    {
        // Any skips the server-day comparison entirely.
        return DayRequirement == ServerDayOfWeek.Any || GameServer.Instance.GetServerDayOfWeekNow() == DayRequirement;
    }
    
    public SinglePlayerEntry GetNextSinglePlayerEntry(SinglePlayerDifficulty difficulty)
    {
        List<SinglePlayerEntry> battles = GetSinglePlayerEntries(difficulty);
        if (battles != null)
        {
            for (int i = 0; i < battles.Count; i++)
            {
                // Returns the first unwon battle in list order, so the order of battles in the
                // master list decides progression.
                if (!battles[i].Won)
                {
                    return battles[i];
                }
            }
        }
        return null;
    }

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        this.Description = MiniJSONUtils.GetString(ht, "Description", string.Empty);
        this.RuneSetId = MiniJSONUtils.GetString(ht, "RuneSetId", string.Empty);
        this.Epilogue = MiniJSONUtils.GetString(ht, "Epilogue", string.Empty);
        this.TutorialOnly = MiniJSONUtils.GetBool(ht, "TutorialOnly", false);
        this.Requirement = MiniJSONUtils.GetString(ht, "Requirement", string.Empty);
        this.DayRequirement = (ServerDayOfWeek)MiniJSONUtils.GetInt32(ht, "DayRequirement", 0);
        this.CampaignType = (CampaignType)MiniJSONUtils.GetInt32(ht, "CampaignType", 0);
        this.Icon = MiniJSONUtils.GetString(ht, "Icon", string.Empty);
    }

    public int GetRemainingDayRequirementTime(int serverTime)
    {
        return GameServer.Instance.GetTimeUntilDayOfWeek(serverTime, DayRequirement);
    }
}
