/*
 * Shared base for the battle-creation requests. The constructor sends the battle time, the chosen
 * hero ids, an optional friend helper and the guild-help flag, and keeps the friend and the flag
 * for the reply. When the reply carries a non-empty data string, OnResponseOk records the friend
 * help and the guild help hero use at battleTime. Subclasses call it first and then decode their
 * own battle data.
 */
using System.Collections.Generic;

public class CmdCreateBattleData : GameServerCommand
{
    protected int battleTime;
    protected FriendData friendHero;
    protected bool useGuildHelpHero;

    public CmdCreateBattleData(List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, int battleTime, string name)
        : base(name)
    {
        this.battleTime    = battleTime;
        this.friendHero      = friendHero;
        this.useGuildHelpHero = useGuildHelpHero;
        Parameters.Add("battleTime", battleTime);
        // Hero Ids are passed to StringUtil.JoinIntArray with a semicolon separator.
        Parameters.Add("playerHeroes", StringUtil.JoinIntArray(playerHeroes.ConvertAll(x => x.Id), ";"));
        // When there is no friend helper, an empty player id is sent.
        Parameters.Add("friendHeroPlayerId", friendHero != null ? (friendHero.playerId) : (string.Empty));
        Parameters.Add("useGuildHelpHero", useGuildHelpHero);
        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        if (responseParameters.ContainsKey("data"))
            {
                string data = (string)responseParameters["data"];
                if (!string.IsNullOrEmpty(data))
                {
                    if (friendHero != null)
                    {
                        GameData.Instance.PlayerData.FriendListData.SetFriendHelped(friendHero.playerId, battleTime);
                    }

                    if (useGuildHelpHero)
                    {
                        GameData.Instance.PlayerData.UseGuildHelpHero(battleTime);
                    }
                }
            }

        // Returns the raw response dictionary; the dungeon, multiplayer, revenge, quest and
        // single-player subclasses discard it and return their own decoded result.
        return responseParameters;
    }
}
