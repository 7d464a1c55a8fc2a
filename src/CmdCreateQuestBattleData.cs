/*
 * Creates a quest battle at the given difficulty by sending the quest id and the difficulty's
 * integer value. On reply it spends one single-player energy and returns the decoded
 * QuestBattleData with the quest template attached, or null when no data came back.
 */
using System.Collections.Generic;

public class CmdCreateQuestBattleData : CmdCreateBattleData
{
    private QuestData questData;

    public CmdCreateQuestBattleData(QuestData questData, QuestDifficultyType difficulty, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, int battleTime)
        : base(playerHeroes, friendHero, useGuildHelpHero, battleTime, "battle_data_create_quest")
    {
        this.questData = questData;
        Parameters.Add("questId", questData.Id);
        // The enum is sent as its numeric value.
        Parameters.Add("difficulty", (int)difficulty);
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        base.OnResponseOk(responseParameters);

        // Quest battles cost a fixed 1 energy, while dungeon and single-player battles read their
        // cost from the stage or entry.
        GameData.Instance.PlayerData.ConsumeSinglePlayerEnergy(1, battleTime);

        if (responseParameters.ContainsKey("data"))
        {
            string data = (string)responseParameters["data"];
            if (!string.IsNullOrEmpty(data))
            {
                object jsonNode = MiniJSON.jsonDecode(data);
                QuestBattleData result = QuestBattleData.FromJson(jsonNode);
                result.template = questData.Template;
                return result;
            }
        }

        return null;
    }
}
