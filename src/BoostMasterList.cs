/*
 * Loads boost rows from "boosts" with no extra processing.
 */
using UnityEngine;


public class BoostMasterList : MasterList<BoostMasterList, BoostEntry>
{
    public BoostMasterList() : base("boosts")
    {
    }
}
