/*
 * Carries the setup of one battle to the party selection screen. Each typed constructor stores
 * exactly one source object (a single-player entry, a matchmaking result or a dungeon stage) and
 * records the matching battleType. GetEnergyCost and GetServerPrizes switch on battleType and read
 * only the field that constructor filled, so the other two fields stay null and must not be read.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleConfigurationParameters : GUI3DScreenParameters {
    public SinglePlayerEntry singlePlayer;
    public FindOpponentResultData multiplayerOpponent;
    public DungeonStageData dungeonStage;
    /// <summary>
    /// Selects which of the three fields above is populated. With the blank constructor no field is
    /// set and battleType keeps the enum's default.
    /// </summary>
    public BattleConfigurationBattleType battleType;

    // Blank constructor
    public BattleConfigurationParameters() {
    }

    // Single player battle
    public BattleConfigurationParameters(SinglePlayerEntry singlePlayer) {
        this.singlePlayer = singlePlayer;

        battleType = BattleConfigurationBattleType.SinglePlayer;
    }

    // Multiplayer battle
    public BattleConfigurationParameters(FindOpponentResultData multiplayerOpponent) {
        this.multiplayerOpponent = multiplayerOpponent;

        battleType = BattleConfigurationBattleType.Multiplayer;
    }

    // Dungeon battle
    public BattleConfigurationParameters(DungeonStageData dungeonStage) {
        this.dungeonStage = dungeonStage;

        battleType = BattleConfigurationBattleType.Dungeon;
    }

    /// <summary>
    /// Multiplayer always costs a flat 1, while the other two types take their cost from their data
    /// entry. An unlisted battle type costs 0.
    /// </summary>
    public int GetEnergyCost() {
        switch (battleType) {
            case BattleConfigurationBattleType.SinglePlayer:
                    return singlePlayer.EnergyCost;
            case BattleConfigurationBattleType.Multiplayer:
                return 1;

            case BattleConfigurationBattleType.Dungeon:
                return dungeonStage.EnergyRequirement;
        }
        return 0;
    }

    /// <summary>
    /// Every branch yields an array rather than null: multiplayer gives one fixed prize or an empty
    /// array, dungeon flattens every prize of every prize set in order, and unlisted types give an
    /// empty array.
    /// </summary>
    public ServerPrizeData[] GetServerPrizes() {
        ServerPrizeData[] serverPrizes = null;
        switch (battleType) {
            case BattleConfigurationBattleType.SinglePlayer:
                serverPrizes = new List<DropEntry>(MasterList<DropsMasterList, DropEntry>.Instance.GetEntriesByBagId(singlePlayer.DropBagId)).ConvertAll(delegate(DropEntry x) { return x.ServerPrize; }).ToArray();
                break;

            case BattleConfigurationBattleType.Multiplayer:
                // The opponent's level picks a player-level entry. For example, a defeat payout of
                // 40 becomes a single PvpCurrency prize whose amount, minimum and maximum are all
                // 40.
                int pts = MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(multiplayerOpponent.level).PvpCurrencyOnDefeat;
                if (pts > 0) {
                        serverPrizes = new ServerPrizeData[1];
                        serverPrizes[0] = new ServerPrizeData();
                        serverPrizes[0].PrizeType = ServerPrizeType.PvpCurrency;
                        serverPrizes[0].PrizeAmount = serverPrizes[0].PrizeMinAmount = serverPrizes[0].PrizeMaxAmount = pts;
                } else {
                    serverPrizes = new ServerPrizeData[0];
                }

                break;

            case BattleConfigurationBattleType.Dungeon:
                List<ServerPrizeData> serverPrizesList = new List<ServerPrizeData>();
                foreach (DungeonStagePrizeSetData prizeSetData in dungeonStage.PrizeSets) {
                    foreach (DungeonStagePrizeData prizeData in prizeSetData.Prizes) {
                            serverPrizesList.Add(prizeData.Prize);
                    }
                }
                serverPrizes = serverPrizesList.ToArray();
                break;

            default:
                serverPrizes = new ServerPrizeData[0];
                break;
        }

        return serverPrizes;
    }
}
