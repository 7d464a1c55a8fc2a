/*
 * Describes a recipe in which two source avatars combine into a result avatar, read with a
 * SageTowerLevel value from the same JSON hashtable. IsAvailable checks the player's current squad
 * for both sources.
 */
using UnityEngine;
using System.Collections;

public class AvatarCombinationEntry : MasterListEntry {

    public string ResultAvatarId;
    
    public string Avatar1Id;
    public string Avatar2Id;

    public int SageTowerLevel;

    public override void InitFromJson(System.Collections.Hashtable ht)
    {
        base.InitFromJson(ht);

        this.ResultAvatarId = MiniJSONUtils.GetString(ht, "ResultAvatarId", string.Empty);
        this.Avatar1Id = MiniJSONUtils.GetString(ht, "Avatar1Id", string.Empty);
        this.Avatar2Id = MiniJSONUtils.GetString(ht, "Avatar2Id", string.Empty);
        this.SageTowerLevel = MiniJSONUtils.GetInt32(ht, "SageTowerLevel", 0);
    }

    public bool IsAvailable
    {
        // True only when the squad holds a hero of each source avatar; if Avatar1Id equals
        // Avatar2Id, one hero satisfies both checks. GameData is read again on every access.
        get {   
            PlayerData playerData = GameData.Instance.PlayerData;
            return playerData.SquadData.Heroes.Exists(x => x.AvatarId == Avatar1Id) &&
                    playerData.SquadData.Heroes.Exists(x => x.AvatarId == Avatar2Id);
        }
    }
}
