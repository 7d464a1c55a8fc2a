/*
 * Describes a prize the player receives, parsed from MiniJSON: its kind, id and amount, plus hero,
 * rune or level-up details for some kinds. GetNiceDescription turns one prize or an array of
 * prizes into a short English summary. CreateFakeServerPrizeData maps the prize onto a
 * ServerPrizeData by reinterpreting PrizeType as ServerPrizeType, filling hero or rune entries
 * from the first stored hero or rune.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class PrizeData {
    /// <summary>
    /// -1 marks no pending id; FromJson uses the same -1 when the key is absent.
    /// </summary>
    public int PendingId = -1;
    public PrizeType PrizeType;
    public string PrizeId;
    public int Amount;
    public List<PlayerLevelUpData> PlayerLevelUps; // Sorted from lower to upper level.
    public bool FromRandom;
    public bool Pending;
    public HeroPrizeData[] HeroPrizes;
    public RuneData[] RunePrizes;

    public PrizeData() {
    }

    /// <summary>
    /// Builds text from Amount or PrizeId according to the kind. Rune, and any kind with no case
    /// here, returns an empty string.
    /// </summary>
    public string GetNiceDescription() {
        string result = string.Empty;
        switch (PrizeType) {
            case PrizeType.Gold:
                result = "+" + Amount + " Coins";
                break;

            case PrizeType.Gems:
                result = "+" + Amount + " Credz";
                break;

            case PrizeType.PvpCurrency:
                result = "+" + Amount + " PVP Currency";
                break;

            case PrizeType.XP:
                result = "+" + Amount + " XP";
                break;

            case PrizeType.Energy:
                result = "+" + Amount + " Energy";
                break;

            case PrizeType.MultiplayerEnergy:
                result = "+" + Amount + " Multiplayer Energy";
                break;

            case PrizeType.Boost:
                result = "+1 " + PrizeId + " Boost";
                break;

            case PrizeType.Resource:
                result = "+" + Amount + " " + PrizeId + " Resources";
                break;

            case PrizeType.Hero:
                // Walks every entry of HeroPrizes, so a prize with two heroes yields two parts
                // separated by ", ".
                for (int i = 0; i < HeroPrizes.Length; i++) {
                    if (result != string.Empty)
                        result += ", ";

                    result += "+1" + HeroPrizes[i].AvatarId + " " + HeroPrizes[i].Quality + " hero";
                }
                break;

            case PrizeType.Rune:
                break;

            case PrizeType.Scroll:
                result = "+1 " + PrizeId;
                break;

            case PrizeType.LuckyStone:
                result = "+1 " + PrizeId;
                break;

            case PrizeType.RefillEnergy:
                result = "Refill your Energy";
                break;

            case PrizeType.RefillMultiplayerEnergy:
                result = "Refill your Mutliplayer Energy";
                break;
        }
        return result;
    }

    /// <summary>
    /// Joins the text of each prize with ", "; a null array gives an empty string.
    /// </summary>
    public static string GetNiceDescription(PrizeData[] prizes) {
        string description = string.Empty;
        if (prizes != null) {
            for (int i = 0; i < prizes.Length; i++) {
                if (description != string.Empty)
                    description += ", ";
                description += prizes[i].GetNiceDescription();
            }
        }
        return description;
    }

    #region Serialization
    public static PrizeData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        // PlayerLevelUps, HeroPrizes and RunePrizes use a null default, so an absent key reaches
        // their parsers as null; PlayerLevelUpData.FromJsonArray returns null in that case.
        return new PrizeData {
            PrizeType = (PrizeType)MiniJSONUtils.GetInt32(json, "PrizeType"),
            PrizeId = MiniJSONUtils.GetString(json, "PrizeId", string.Empty),
            Amount = MiniJSONUtils.GetInt32(json, "Amount"),
            FromRandom = MiniJSONUtils.GetBool(json, "FromRandom"),
            HeroPrizes = HeroPrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "HeroPrizes", null)),
            RunePrizes = RuneData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "RunePrizes", null)),
            PlayerLevelUps = PlayerLevelUpData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "PlayerLevelUps", null)),
            Pending = MiniJSONUtils.GetBool(json, "Pending"),
            PendingId = MiniJSONUtils.GetInt32(json, "PendingId", -1)
        };
    }
    /// <summary>
    /// Input that is not an array gives null, not an empty list, which is why callers that use
    /// ToArray pass an empty ArrayList default.
    /// </summary>
    public static List<PrizeData> FromJsonArray(object jsonObj) {
        if (!(jsonObj is ArrayList))
            return null;

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<PrizeData> prizeDatas = new List<PrizeData>();

        for (int i = 0; i < jsonArray.Count; i++) {
            PrizeData prizeData = PrizeData.FromJson(jsonArray[i]);
            if (prizeData != null)
                prizeDatas.Add(prizeData);
        }
        return prizeDatas;
    }

    public ServerPrizeData CreateFakeServerPrizeData() {
        ServerPrizeData result = new ServerPrizeData();
        // A numeric cast between the two enums, so each PrizeType value must mean the same kind in
        // ServerPrizeType.
        result.PrizeType = (ServerPrizeType)PrizeType;
        result.PrizeAmount = Amount;
        result.PrizeId = PrizeId;
        // Only the first hero is carried over. Min and max quality and level are set equal so the
        // entry describes exactly that hero; with no hero prizes the entry keeps its defaults.
        if (result.PrizeType == ServerPrizeType.Hero) {
            ServerHeroPrizeEntry entry = new ServerHeroPrizeEntry();
            if (HeroPrizes != null && HeroPrizes.Length > 0) {
                HeroPrizeData heroPrize = HeroPrizes[0];
                entry.AvatarId = heroPrize.AvatarId;
                entry.PrizeMaxQuality = entry.PrizeMinQuality = (int)heroPrize.Quality;
                entry.PrizeMaxLevel = entry.PrizeMinLevel = heroPrize.Level;
            }
            result.heroEntry = entry;
        } else if (result.PrizeType == ServerPrizeType.Rune) {
            ServerRunePrizeEntry entry = new ServerRunePrizeEntry();
            if (RunePrizes != null && RunePrizes.Length > 0) {
                RuneData rune = RunePrizes[0];
                entry.PrizeMaxQuality = entry.PrizeMinQuality = rune.quality;
                entry.PossibleSets = new string[1] { rune.runeSet };
            }
            result.runeEntry = entry;
        }
        return result;
    }
    #endregion
}
