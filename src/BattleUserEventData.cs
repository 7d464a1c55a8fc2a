/*
 * Records one player action in a turn-based battle, such as using a skill, skipping a turn or
 * reviving, so it can be sent as JSON and read back. Each of the three factory methods sets only
 * the fields its event type needs and leaves the rest at their defaults. ToJson writes every field
 * under the key FromJson reads, with enums stored as integers, and the array helpers convert whole
 * lists in order.
 */
using System.Collections;
using System.Collections.Generic;
using TurnBattleSimulation;

public class BattleUserEventData
{
    #region Properties
    public BattleUserEventType type;
    public EntityTeam team;
    public int avatarId;
    /// <summary>
    /// Set only for skill events and when parsing. It stays null for skip and revive events built
    /// by the factories.
    /// </summary>
    public List<int> targetAvatarsIds;
    public string skillId;
    public int turn;
    public BattleUserEventReviveType reviveType;

    #endregion
    #region methods
    public static BattleUserEventData CreateUseSkillEvent(int turn, Entity entity, Entity[] targetEntities, EntitySkill skill)
    {
        BattleUserEventData userEvent = new BattleUserEventData();
        {
            userEvent.type = BattleUserEventType.UseSkill;
            userEvent.team = entity.Team;
            userEvent.avatarId = entity.Id;
            // Copies the targets' ids in the order given, and records the skill by its id only.
            userEvent.targetAvatarsIds = new List<Entity>(targetEntities).ConvertAll(x => x.Id);
            userEvent.skillId = skill.Id;
            userEvent.turn = turn;
        }

        return userEvent;
    }

    public static BattleUserEventData CreateSkipTurnEvent(int turn, Entity entity)
    {
        BattleUserEventData userEvent = new BattleUserEventData();
        {
            userEvent.type = BattleUserEventType.SkipTurn;
            userEvent.team = entity.Team;
            userEvent.avatarId = entity.Id;
            userEvent.turn = turn;
        }

        return userEvent;
    }

    public static BattleUserEventData CreateReviveEvent(int turn, EntityTeam team, BattleUserEventReviveType reviveType)
    {
        // Revive events name a team but no avatar, so avatarId stays 0 and no targets are set.
        var userEvent = new BattleUserEventData();
        {
            userEvent.type = BattleUserEventType.Revive;
            userEvent.team = team;
            userEvent.turn = turn;
            userEvent.reviveType = reviveType;
        }

        return userEvent;
    }

    #endregion
    #region JSON

    public System.Collections.Hashtable ToJson()
    {
        System.Collections.Hashtable ht = new System.Collections.Hashtable();
        {
            MiniJSONUtils.SetInt32(ht, "type", (int)type);
            MiniJSONUtils.SetInt32(ht, "team", (int)team);
            MiniJSONUtils.SetInt32(ht, "avatarId", avatarId);
            MiniJSONUtils.SetListInt32(ht, "targetAvatarsIds", targetAvatarsIds);
            MiniJSONUtils.SetString(ht, "skillId", skillId);
            MiniJSONUtils.SetInt32(ht, "turn", turn);
            MiniJSONUtils.SetInt32(ht, "reviveType", (int)reviveType);
        }

        return ht;
    }

    public static BattleUserEventData FromJson(object jsonObj)
    {
        // Unlike the other parsers here, non-object input returns an empty event instead of null,
        // with type and team at their enum value 0.
        if (!(jsonObj is System.Collections.Hashtable))
            return new BattleUserEventData();

        System.Collections.Hashtable ht = (System.Collections.Hashtable)jsonObj;

        BattleUserEventData data = new BattleUserEventData();
        {
            data.type = (BattleUserEventType)MiniJSONUtils.GetInt32(ht, "type", 0);
            data.team = (EntityTeam)MiniJSONUtils.GetInt32(ht, "team", 0);
            data.avatarId = MiniJSONUtils.GetInt32(ht, "avatarId", 0);
            // A missing target list becomes an empty one, so a parsed event never has null
            // targets.
            data.targetAvatarsIds = MiniJSONUtils.GetListInt32(ht, "targetAvatarsIds", new List<int>());
            data.skillId = MiniJSONUtils.GetString(ht, "skillId", string.Empty);
            data.turn = MiniJSONUtils.GetInt32(ht, "turn", 0);
            data.reviveType = (BattleUserEventReviveType)MiniJSONUtils.GetInt32(ht, "reviveType", 0);
        }

        return data;
    }

    /// <summary>
    /// Non-array input returns null. Otherwise the list holds one event per element, in order.
    /// </summary>
    public static List<BattleUserEventData> FromJsonArray(object objUserEvents)
    {
        if (!(objUserEvents is ArrayList))
            return null;

        ArrayList jsonArray = (ArrayList)objUserEvents;

        List<BattleUserEventData> list = new List<BattleUserEventData>();
        for (int i = 0; i < jsonArray.Count; i++)
        {
            BattleUserEventData data = FromJson(jsonArray[i]);
            if (data != null)
            {
                list.Add(data);
            }
        }
        return list;
    }
    /// <summary>
    /// Expects a non-null list. Each event is serialized with ToJson and the order is kept.
    /// </summary>
    public static ArrayList ToJsonArray(List<BattleUserEventData> userEvents)
    {
        ArrayList jsonArray = new ArrayList();

        for (int i = 0; i < userEvents.Count; i++)
        {
            jsonArray.Add(userEvents[i].ToJson());
        }
        return jsonArray;
    }
    #endregion
}
