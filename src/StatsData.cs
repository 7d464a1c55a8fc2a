/*
 * Holds a player's counters, parsed from a JSON object whose keys are the short field names, and
 * exposes them through read-only properties. Played and won counts are stored separately for
 * single player, multiplayer, quest and dungeon. Losses and cross-mode totals are not stored; they
 * are computed from the stored counts on every read. FromJson sets each missing key to 0, Clear
 * zeroes all 22 fields, and ToString puts most of them into one log line.
 */
using System.Collections;

public class StatsData
{
    /// <summary>
    /// The fields are public and writable, and the properties add no checks; their short names
    /// double as the JSON keys read by FromJson.
    /// </summary>
    public int sp;
    public int ws;
    public int sno;
    public int sh;
    public int sni;
    public int mp;
    public int wm;
    public int qm;
    public int wq;
    public int dm;
    public int wd;
    /// <summary>
    /// gm, gb and gs have no property; ToString prints them and also reports gm + gb as a total.
    /// </summary>
    public int gm;
    public int gb;
    public int gs;
    public int up;
    public int hs;
    public int hh;
    public int hp;
    public int cg;
    public int rr;
    public int es;
    public int em;

    public int SinglePlayerMatchesPlayed
    {
        get
        {
            return this.sp;
        }
    }

    public int SinglePlayerMatchesWon
    {
        get
        {
            return this.ws;
        }
    }

    /// <summary>
    /// The Normal, Hard and Nightmare counts are separate fields; nothing in this class checks that
    /// they add up to SinglePlayerMatchesPlayed.
    /// </summary>
    public int SinglePlayerMatchesPlayedInNormal
    {
        get
        {
            return this.sno;
        }
    }

    public int SinglePlayerMatchesPlayedInHard
    {
        get
        {
            return this.sh;
        }
    }

    public int SinglePlayerMatchesPlayedInNightmare
    {
        get
        {
            return this.sni;
        }
    }

    /// <summary>
    /// Derived on read: 10 played and 4 won gives 6 lost. No clamp is applied, so a won count above
    /// the played count gives a negative value.
    /// </summary>
    public int SinglePlayerMatchesLost
    {
        get
        {
            return this.SinglePlayerMatchesPlayed - this.SinglePlayerMatchesWon;
        }
    }

    public int MultiplayerMatchesPlayed
    {
        get
        {
            return this.mp;
        }
    }

    public int MultiplayerMatchesWon
    {
        get
        {
            return this.wm;
        }
    }

    /// <summary>
    /// Same played-minus-won derivation as SinglePlayerMatchesLost, which the quest and dungeon
    /// losses also use.
    /// </summary>
    public int MultiplayerMatchesLost
    {
        get
        {
            return this.MultiplayerMatchesPlayed - this.MultiplayerMatchesWon;
        }
    }

    public int QuestMatchesPlayed
    {
        get
        {
            return this.qm;
        }
    }

    public int QuestMatchesWon
    {
        get
        {
            return this.wq;
        }
    }

    public int QuestMatchesLost
    {
        get
        {
            return this.QuestMatchesPlayed - this.QuestMatchesWon;
        }
    }

    public int DungeonMatchesPlayed
    {
        get
        {
            return this.dm;
        }
    }

    public int DungeonMatchesWon
    {
        get
        {
            return this.wd;
        }
    }

    public int DungeonMatchesLost
    {
        get
        {
            return this.DungeonMatchesPlayed - this.DungeonMatchesWon;
        }
    }

    /// <summary>
    /// Sums only the four per-mode played counts; the Normal, Hard and Nightmare counts are not
    /// added.
    /// </summary>
    public int MatchesPlayed
    {
        get
        {
            return this.SinglePlayerMatchesPlayed + this.MultiplayerMatchesPlayed + this.QuestMatchesPlayed + this.DungeonMatchesPlayed;
        }
    }

    public int MatchesWon
    {
        get
        {
            return this.SinglePlayerMatchesWon + this.MultiplayerMatchesWon + this.QuestMatchesWon + this.DungeonMatchesWon;
        }
    }

    /// <summary>
    /// Equals the sum of the four per-mode losses. For example, played 10+5+0+2=17 and won
    /// 4+3+0+1=8 gives 9 lost.
    /// </summary>
    public int MatchesLost
    {
        get
        {
            return this.MatchesPlayed - this.MatchesWon;
        }
    }

    public int HeroesSacrificedCount
    {
        get
        {
            return this.hs;
        }
    }

    public int HeroesSummonedCount
    {
        get
        {
            return this.hh;
        }
    }

    public int HeroesPowerupsCount
    {
        get
        {
            return this.hp;
        }
    }

    public int UsedPotions
    {
        get
        {
            return this.up;
        }
    }

    public int ConsumedGems
    {
        get
        {
            return this.cg;
        }
    }

    public int RunesReceived
    {
        get
        {
            return this.rr;
        }
    }

    public int SinglePlayerEnergyUsed
    {
        get
        {
            return this.es;
        }
    }

    public int MultiplayerEnergyUsed
    {
        get
        {
            return this.em;
        }
    }

    /// <summary>
    /// Returns null for anything that is not a Hashtable, so callers must handle a null result;
    /// each missing key falls back to 0.
    /// </summary>
    public static StatsData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
        {
            return null;
        }
        Hashtable src = (Hashtable)jsonObj;
        return new StatsData()
        {
            sp = MiniJSONUtils.GetInt32(src, "sp", 0),
            ws = MiniJSONUtils.GetInt32(src, "ws", 0),
            sno = MiniJSONUtils.GetInt32(src, "sno", 0),
            sh = MiniJSONUtils.GetInt32(src, "sh", 0),
            sni = MiniJSONUtils.GetInt32(src, "sni", 0),
            mp = MiniJSONUtils.GetInt32(src, "mp", 0),
            wm = MiniJSONUtils.GetInt32(src, "wm", 0),
            qm = MiniJSONUtils.GetInt32(src, "qm", 0),
            wq = MiniJSONUtils.GetInt32(src, "wq", 0),
            dm = MiniJSONUtils.GetInt32(src, "dm", 0),
            wd = MiniJSONUtils.GetInt32(src, "wd", 0),
            gm = MiniJSONUtils.GetInt32(src, "gm", 0),
            gb = MiniJSONUtils.GetInt32(src, "gb", 0),
            gs = MiniJSONUtils.GetInt32(src, "gs", 0),
            up = MiniJSONUtils.GetInt32(src, "up", 0),
            hs = MiniJSONUtils.GetInt32(src, "hs", 0),
            hh = MiniJSONUtils.GetInt32(src, "hh", 0),
            hp = MiniJSONUtils.GetInt32(src, "hp", 0),
            cg = MiniJSONUtils.GetInt32(src, "cg", 0),
            rr = MiniJSONUtils.GetInt32(src, "rr", 0),
            es = MiniJSONUtils.GetInt32(src, "es", 0),
            em = MiniJSONUtils.GetInt32(src, "em", 0)
        };
    }

    /// <summary>
    /// Resets the object in place; any field added to the class also needs zeroing here and reading
    /// in FromJson to stay consistent.
    /// </summary>
    public void Clear()
    {
        this.sp = this.ws = this.sno = this.sh = this.sni = 0;
        this.mp = this.wm = 0;
        this.qm = this.wq = 0;
        this.dm = this.wd = 0;
        this.gm = this.gb = this.gs = 0;
        this.up = this.hs = this.hh = this.hp = 0;
        this.cg = 0;
        this.rr = 0;

        this.es = this.em = 0;
    }

    /// <summary>
    /// Builds one space-separated line for logging. It leaves out sno, sh and sni, and works out
    /// the gold total as gm + gb while formatting.
    /// </summary>
    public override string ToString()
    {
        return string.Format("SP Matches: {0} Won: {1}", sp, ws) + " " +
        string.Format("MP Matches: {0} Won: {1}", mp, wm) + " " +
        string.Format("Quest Matches: {0} Won: {1}", qm, wq) + " " +
        string.Format("Dungeon Matches: {0} Won: {1}", dm, wd) + " " +
        string.Format("Gold Mines: {0} Gold Battles: {1} Total Gold: {2} Spent: {3}", gm, gb, gm + gb, gs) + " " +
        string.Format("Consumed gems: {0}", cg) + " " +
        string.Format("Used Potions: {0} Heroes Sacrificed: {1} Heroes Hired: {2} Heroes PowerUps: {3}", up, hs, hh, hp) + " " +
        string.Format("Runes received: {0}", rr) + " " +
        string.Format("Single player energy used: {0} Multiplayer energy used: {1} ", es, em);
    }
}
