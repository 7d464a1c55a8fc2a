/*
 * Creates a dungeon battle by adding the dungeon id and stage index to the base request. On reply
 * it spends the stage's energy requirement and returns the decoded DungeonBattleData with its
 * stage attached, or null when no data came back.
 */
using System;
using System.Collections.Generic;

public class CmdCreateDungeonBattleData : CmdCreateBattleData
{
    private DungeonStageData dungeonStage;

    public CmdCreateDungeonBattleData(DungeonStageData dungeonStage, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, int battleTime)
        : base(playerHeroes, friendHero, useGuildHelpHero, battleTime, "battle_data_create_dungeon")
    {
        this.dungeonStage = dungeonStage;
        Parameters.Add("dungeonId", dungeonStage.Dungeon.Id);
        // Array.IndexOf gives the zero-based position, so the third stage of a dungeon sends 2,
        // and a stage missing from Stages sends -1.
        Parameters.Add("stageNumber", Array.IndexOf(dungeonStage.Dungeon.Stages, dungeonStage));
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        base.OnResponseOk(responseParameters);

        // Energy is consumed whenever a successful reply is handled, including one with no data.
        GameData.Instance.PlayerData.ConsumeSinglePlayerEnergy(dungeonStage.EnergyRequirement, battleTime);

        if (responseParameters.ContainsKey("data"))
        {
            string data = (string)responseParameters["data"];
            if (!string.IsNullOrEmpty(data))
            {
                object jsonNode = MiniJSON.jsonDecode(data);
                DungeonBattleData result = DungeonBattleData.FromJson(jsonNode);
                result.stage = dungeonStage;
                return result;
            }
        }

        return null;
    }
}
