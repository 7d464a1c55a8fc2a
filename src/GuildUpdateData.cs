/*
 * Builds a GuildUpdateData from a MiniJSON Hashtable whose keys match the field names, and returns
 * null for any other input. Integer fields default to 0 and string fields to null when a key is
 * absent. The bu list is parsed by GuildBoughtUpgradeData.FromJsonArray. The me, pj, pi and hr
 * lists are built inline by passing each element to the matching FromJson and keeping only
 * non-null results. A list whose key is absent stays null rather than empty, so callers can tell a
 * missing list from one sent empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildUpdateData
{
    /// <summary>
    /// Holds the GuildMode cast of the integer under key mo, so an absent key gives the enum value
    /// numbered 0.
    /// </summary>
    public GuildMode mo;
    public int ww;
    public int wl;
    public int cu;
    /// <summary>
    /// Unlike the integer fields, ui and aw default to null, not an empty string, when their keys
    /// are absent.
    /// </summary>
    public string ui;
    public int ul;
    public int uf;
    public string aw;
    public int lu;
    public int hu;

    /// <summary>
    /// Parsed by GuildBoughtUpgradeData.FromJsonArray, so that method decides whether an absent bu
    /// key yields null or an empty list.
    /// </summary>
    public List<GuildBoughtUpgradeData> bu;
    public List<GuildMemberData> me;
    public List<PendingJoinGuildRequestData> pj;
    public List<PendingInviteGuildRequestData> pi;

    public int lr;
    public List<GuildHelpRequestData> hr;
    
    public static GuildUpdateData FromJson(object jsonObj)
    {
        if (jsonObj is Hashtable)
        {
            Hashtable ht = (Hashtable)jsonObj;
            GuildUpdateData guildUpdateData = new GuildUpdateData();
            guildUpdateData.mo = (GuildMode)MiniJSONUtils.GetInt32(ht, "mo", 0);
            guildUpdateData.ww = MiniJSONUtils.GetInt32(ht, "ww", 0);
            guildUpdateData.wl = MiniJSONUtils.GetInt32(ht, "wl", 0);
            guildUpdateData.cu = MiniJSONUtils.GetInt32(ht, "cu", 0);
            guildUpdateData.ui = MiniJSONUtils.GetString(ht, "ui", null);
            guildUpdateData.ul = MiniJSONUtils.GetInt32(ht, "ul", 0);
            guildUpdateData.uf = MiniJSONUtils.GetInt32(ht, "uf", 0);
            guildUpdateData.aw = MiniJSONUtils.GetString(ht, "aw", null);
            guildUpdateData.lu = MiniJSONUtils.GetInt32(ht, "lu", 0);
            guildUpdateData.hu = MiniJSONUtils.GetInt32(ht, "hu", 0);
            guildUpdateData.bu = GuildBoughtUpgradeData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "bu", null));

            ArrayList memberArrayList = MiniJSONUtils.GetArrayList(ht, "me", null);
            // The list is allocated only when the key is present, which keeps me null for an
            // update that omitted it. Elements for which FromJson returns null are skipped, so the
            // list can hold fewer items than the array.
            if (memberArrayList != null)
            {
                guildUpdateData.me = new List<GuildMemberData>();
                for (int i = 0; i < memberArrayList.Count; i++)
                {
                    GuildMemberData memberData = GuildMemberData.FromJson(memberArrayList[i]);
                    if (memberData != null)
                        guildUpdateData.me.Add(memberData);
                }
            }

            ArrayList joinRequestArrayList = MiniJSONUtils.GetArrayList(ht, "pj", null);
            if (joinRequestArrayList != null)
            {
                guildUpdateData.pj = new List<PendingJoinGuildRequestData>();
                for (int i = 0; i < joinRequestArrayList.Count; i++)
                {
                    PendingJoinGuildRequestData joinRequestData =
                        PendingJoinGuildRequestData.FromJson(joinRequestArrayList[i]);
                    if (joinRequestData != null)
                        guildUpdateData.pj.Add(joinRequestData);
                }
            }

            ArrayList inviteRequestArrayList = MiniJSONUtils.GetArrayList(ht, "pi", null);
            if (inviteRequestArrayList != null)
            {
                guildUpdateData.pi = new List<PendingInviteGuildRequestData>();
                for (int i = 0; i < inviteRequestArrayList.Count; i++)
                {
                    PendingInviteGuildRequestData inviteRequestData =
                        PendingInviteGuildRequestData.FromJson(inviteRequestArrayList[i]);
                    if (inviteRequestData != null)
                        guildUpdateData.pi.Add(inviteRequestData);
                }
            }
            
            guildUpdateData.lr = MiniJSONUtils.GetInt32(ht, "lr", 0);

            ArrayList helpRequestArrayList = MiniJSONUtils.GetArrayList(ht, "hr", null);
            if (helpRequestArrayList != null)
            {
                guildUpdateData.hr = new List<GuildHelpRequestData>();
                for (int i = 0; i < helpRequestArrayList.Count; i++)
                {
                    GuildHelpRequestData helpRequestData =
                        GuildHelpRequestData.FromJson(helpRequestArrayList[i]);
                    if (helpRequestData != null)
                        guildUpdateData.hr.Add(helpRequestData);
                }
            }
            
            return guildUpdateData;
        }
        else
        {
            return null;
        }
    }
}
