/*
 * Keeps the avatar ids a player owns in a list used like a set. Add skips ids already present, and
 * Has is a linear lookup. FromJson fills the list from the "AvatarIds" array.
 */
using System.Collections.Generic;

public class CollectionData
{
    public List<string> AvatarIds = new List<string>();
  
    public void Add(string avatarId)
    {
        if (!Has(avatarId))
            AvatarIds.Add(avatarId);
    }

    public void Remove(string avatarId)
    {
        // Removes only the first match, which is every match as long as all entries came through
        // Add.
        AvatarIds.Remove(avatarId);
    }

    public void RemoveAll()
    {
        AvatarIds.Clear();
    }

    public bool Has(string avatarId)
    {
        return AvatarIds.Contains(avatarId);
    }

    /// <summary>
    /// Parses data based on the standard Json parser.
    /// </summary>
    /// <param name="jsonObj">Json object to parse</param>
    public static CollectionData FromJson(object jsonObj)
    {
        if (!(jsonObj is System.Collections.Hashtable))
            return null;

        System.Collections.Hashtable ht = (System.Collections.Hashtable)jsonObj;

        CollectionData collectionData = new CollectionData();
        // Elements are copied straight into the list, bypassing the duplicate check in Add. Each
        // element must be a string or null, or the cast throws.
        System.Collections.ArrayList avatarIds = MiniJSONUtils.GetArrayList(ht, "AvatarIds", new System.Collections.ArrayList());
        for (int i = 0; i < avatarIds.Count; i++)
            collectionData.AvatarIds.Add((string)avatarIds[i]);

        return collectionData;
    }
}
