/// <summary>
/// Loads avatar combination rows and counts the ones flagged as available. During OnInit, each
/// combination's result avatar and both input avatars are checked against the avatar master list.
/// Every reference that is not found is logged with the combination id and the bad avatar id, and
/// the row is kept either way. GetAvailableCombinationsCount walks Entries on every call and keeps
/// no cached count.
/// </summary>
public class AvatarCombinationMasterList : MasterList<AvatarCombinationMasterList, AvatarCombinationEntry>
{
    public AvatarCombinationMasterList()
        : base("avatarCombinations")
    {
    }

    public int GetAvailableCombinationsCount()
    {
        int count = 0;
        for(int i=0; i < Entries.Count; i++)
        {
            if (Entries[i].IsAvailable)
                count++;
        }

        return count;
    }

    protected override void OnInit()
    {
        foreach(AvatarCombinationEntry entry in this.Entries)
        {
			//Sanity checckthat the resulting Avatar exists in the master
			if(MasterList<AvatarMasterList,AvatarEntry>.Instance.GetEntryById(entry.ResultAvatarId)==null)
			{
				UnityEngine.Debug.LogError (
					string.Format(
            			"Avatar Combination '{0}': Invalid ResultAvatarId '{1}'",
			            entry.Id,
            			entry.ResultAvatarId));
			}

			//Sanity checckthat the foodAvatar referenced in avatarCombinations.json exists in the master
			if (MasterList<AvatarMasterList,AvatarEntry>.Instance.GetEntryById (entry.Avatar1Id) == null)
			{
				UnityEngine.Debug.LogError (
					string.Format(
			  			  "Avatar Combination '{0}': Invalid Avatar1Id '{1}'",
			              entry.Id,
			              entry.Avatar1Id));
			}

			if (MasterList<AvatarMasterList,AvatarEntry>.Instance.GetEntryById (entry.Avatar2Id) == null)
			{
				UnityEngine.Debug.LogError (
					string.Format(
			    	  "Avatar Combination '{0}': Invalid Avatar2Id '{1}'",
				      entry.Id,
				      entry.Avatar2Id));
			}

        }
    }
}
