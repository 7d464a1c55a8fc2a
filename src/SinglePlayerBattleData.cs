/*
 * Battle data for a fight against a single-player opponent. The shared battle fields come from
 * BattleData, and the enemy's name, roster and entry are resolved from the single-player master
 * list through singlePlayerId.
 */
using System.Collections;
using UnityEngine;


public class SinglePlayerBattleData : BattleData
{
    public string singlePlayerId;
    private SquadData squad = null;

    public SinglePlayerBattleData()
    {
    }

    public override string EnemyName {
        get {
            return MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntryById(singlePlayerId).Name;
        }
    }

    public override string EnemyPlayerId {
        get {
            return string.Empty;
        }
    }

    /// <summary>
    /// Built on first access and then cached, so a later change to singlePlayerId does not rebuild
    /// it. Heroes are added without the capacity check because a new SquadData starts with a
    /// barracks capacity of 0.
    /// </summary>
    public override SquadData EnemySquadData {
        get {
            if (squad == null) {
                squad = new SquadData();
                squad.PlayerId = singlePlayerId;
                squad.Name = singlePlayerId;
                foreach (HeroData hero in MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntryById(singlePlayerId).GetEnemies()) {
                    squad.AddHero(hero, false);
                }
            }
            return squad;
        }
    }

    public SinglePlayerEntry SinglePlayerEntry {
        get {
            return MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntryById(singlePlayerId);
        }
    }

    public static SinglePlayerBattleData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable)) {
            return null;
        }
        Hashtable json = (Hashtable)jsonObj;
        SinglePlayerBattleData battleData = new SinglePlayerBattleData();
        BattleData.SetBattleDataFromJson(battleData, json);
        
        // Base fields are filled first; singlePlayerId defaults to an empty string.
        battleData.singlePlayerId = MiniJSONUtils.GetString(json, "singlePlayerId", string.Empty);

        return battleData;
    }
}
