/*
 * Maps faction ids to their GUI metadata, such as the team level background. Initialize builds a
 * dictionary from the inspector array, and looking up an unknown faction logs an error and returns
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FactionGUIMetadata
{
    public string faction;
    public Sprite teamLevelBackground;
}

public class FactionGUIFactory : MonoBehaviorSingleton<FactionGUIFactory>
{
    public FactionGUIMetadata[] data;

    Dictionary<string, FactionGUIMetadata> dataMap = new Dictionary<string, FactionGUIMetadata>();

    protected override void Initialize()
    {
        for (int i = 0; i < data.Length; i++)
        {
            // Dictionary.Add throws if two entries share a faction id.
            dataMap.Add(data[i].faction, data[i]);
        }
    }

    public FactionGUIMetadata GetFactionGUIData(string faction)
    {
        if (dataMap.ContainsKey(faction))
        {
            return dataMap[faction];
        }
        else
        {
            Debug.LogError("Faction " + faction + " doesn't exists in the FactionGUIFactory");
            return null;
        }
    }
}
