/*
 * Keeps the player's friends, pending friend requests and help timestamps, and applies the rules
 * that link them. FromJson is the only place the three lists are created, so a plainly constructed
 * object has null lists. Adding a friend removes that player's request, removing a friend removes
 * their help record, and helping a friend replaces the old record, so these methods keep at most
 * one help entry per player. Pending requests count against the same cap as friends.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class FriendListData
{
    private List<FriendData> friends;
    private List<FriendHelpData> helps;
    private List<FriendRequestData> requests;

    public List<FriendData> Friends
    {
        // Returns the live list, so changes made by callers affect this object.
        get { return friends; }
    }

    public List<FriendRequestData> Requests
    {
        get { return requests; }
    }

    public static FriendListData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;

        return new FriendListData()
        {
            friends = new List<FriendData>(FriendData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "friends", new ArrayList()))),
            helps = new List<FriendHelpData>(FriendHelpData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "helps", new ArrayList()))),
            requests = new List<FriendRequestData>(FriendRequestData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "requests", new ArrayList()))),
        };
    }

    public void AddFriend(FriendData friend)
    {
        friends.Add(friend);
        // Adding a friend clears any pending request from the same player.
        RemoveRequest(friend.playerId);
    }

    public FriendData GetFriend(string friendPlayerId)
    {
        return friends.Find(x => x.playerId == friendPlayerId);
    }

    public void RemoveFriend(string friendPlayerId)
    {
        friends.RemoveAll(x => x.playerId == friendPlayerId);
        // Helps are dropped too, so a friend who is added again starts with no cooldown.
        RemoveHelp(friendPlayerId);
    }

    private void RemoveHelp(string friendPlayerId)
    {
        helps.RemoveAll(x => x.playerId == friendPlayerId);
    }

    public void SetFriendHelped(string friendPlayerId, int serverTime)
    {
        RemoveHelp(friendPlayerId);

        FriendHelpData help = new FriendHelpData();
        help.playerId = friendPlayerId;
        help.lastHelpTime = serverTime;
        helps.Add(help);
    }

    public bool CanHelpFriend(string friendPlayerId, int serverTime)
    {
        if (GetFriend(friendPlayerId) == null)
            return false;

        FriendHelpData help = helps.Find(x => x.playerId == friendPlayerId);
        // Math.Abs makes a clock that moved backwards count the same as forward time. If
        // TimeBetweenFriendHelps were 3600, a help at 1000 would block another until 4600. A
        // friend with no help record can be helped at once.
        if (help != null)
            return Math.Abs(serverTime - help.lastHelpTime) >= GameConstants.TimeBetweenFriendHelps;

        return true;
    }

    public bool CanRequestFriend(string friendPlayerId)
    {
        if (HasRequest(friendPlayerId))
            return false;

        if (GetFriend(friendPlayerId) != null)
            return false;

        int friendCount = friends.Count;
        int requestCount = requests.Count;
        // Pending requests use up slots: if MaxFriends were 50, then 45 friends plus 5 requests
        // would block any new request.
        return (friendCount + requestCount) < GameConstants.MaxFriends;
    }

    public void AcceptFriendRequest(FriendData friend)
    {
        // Accepting is the same as adding, which also removes the request.
        AddFriend(friend);
    }

    public void RemoveExpiredRequests(int serverTime)
    {
        // Whether a request has expired is decided by FriendRequestData.IsExpired for the given
        // time.
        requests.RemoveAll(x => x.IsExpired(serverTime));
    }

    public void RemoveRequest(string friendPlayerId)
    {
        requests.RemoveAll(x => x.playerId == friendPlayerId);
    }

    public bool HasRequest(string friendPlayerId)
    {
        return requests.Find(x => x.playerId == friendPlayerId) != null;
    }

    public void ClearHelp()
    {
        // Removes every cooldown at once, so all friends can be helped again.
        helps.Clear();
    }
}
