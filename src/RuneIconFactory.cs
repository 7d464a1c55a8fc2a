/*
 * Serves rune GUI data from two inspector arrays. Per-set metadata (backgrounds, colour, prize
 * sprite, tooltip ids) is found by set id through a dictionary built at initialization. Per-slot
 * metadata is indexed directly by slot number. Set lookups for an unknown id log an error and
 * return null, or black for the colour.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RuneSetMetaData
{
    public string setId;
    public Sprite inventoryBackground;
    public Sprite equippedBackground;
    public Color setColor;
    /// <summary>
    /// Returned unchanged by GetRandomRuneIconForSet; each set holds one such sprite.
    /// </summary>
    public Sprite runePrize;
    public string tooltipTitleId;
    public string tooltipTextId;
}

[System.Serializable]
public class RuneSlotMetaData
{
    /// <summary>
    /// Entries are read by position, so the array order must match the slot numbers passed to
    /// GetIcon, GetSlotName and GetEmptyIcon.
    /// </summary>
    public Sprite icon;
    public Sprite emptyIcon;
    public string nameId;
}

public class RuneIconFactory : MonoBehaviorSingleton<RuneIconFactory>
{
    public RuneSetMetaData[] backgroundMetaData;
    public RuneSlotMetaData[] iconMetaData;

    private Dictionary<string, RuneSetMetaData> backgroundsMap = new Dictionary<string, RuneSetMetaData>();

    protected override void Initialize()
    {
        for (int i = 0; i < backgroundMetaData.Length; i++)
        {
            // Dictionary.Add throws on a duplicate setId.
            backgroundsMap.Add(backgroundMetaData[i].setId, backgroundMetaData[i]);
        }
    }

    public Sprite GetInventoryBackground(string setId)
    {
        if (backgroundsMap.ContainsKey(setId))
        {
            return backgroundsMap[setId].inventoryBackground;
        }
        else
        {
            Debug.LogError("Set " + setId + "missing from GearBackgroundFactory");
            return null;
        }
    }

    public Sprite GetEquippedBackground(string setId)
    {
        if (backgroundsMap.ContainsKey(setId))
        {
            return backgroundsMap[setId].equippedBackground;
        }
        else
        {
            Debug.LogError("Set " + setId + "missing from GearBackgroundFactory");
            return null;
        }
    }

    public Color GetSetColor(string setId)
    {
        if (backgroundsMap.ContainsKey(setId))
        {
            return backgroundsMap[setId].setColor;
        }
        else
        {
            Debug.LogError("Set " + setId + "missing from GearBackgroundFactory");
            // Black is the fallback for an unknown set, because a Color cannot be null.
            return Color.black;
        }
    }

    /// <summary>
    /// Returns the set's single runePrize sprite; no random choice is made here.
    /// </summary>
    public Sprite GetRandomRuneIconForSet(string setId)
    {
        if (backgroundsMap.ContainsKey(setId))
        {
            return backgroundsMap[setId].runePrize;
        }
        else
        {
            Debug.LogError("Set " + setId + "missing from GearBackgroundFactory");
            return null;
        }
    }

    public GUI3DLocalizationTextProxy GetSetTooltipTitle(string setId)
    {
        if (backgroundsMap.ContainsKey(setId))
        {
            // Each call builds a new text proxy from "Tooltip" and the set's title id.
            return new GUI3DLocalizationTextProxy("Tooltip", backgroundsMap[setId].tooltipTitleId);
        }
        else
        {
            Debug.LogError("Set " + setId + "missing from GearBackgroundFactory");
            return null;
        }
    }

    public GUI3DLocalizationTextProxy GetSetTooltipText(string setId)
    {
        if (backgroundsMap.ContainsKey(setId))
        {
            return new GUI3DLocalizationTextProxy("Tooltip", backgroundsMap[setId].tooltipTextId);
        }
        else
        {
            Debug.LogError("Set " + setId + "missing from GearBackgroundFactory");
            return null;
        }
    }

    public Sprite GetIcon(int slot)
    {
        // Only the upper bound is checked: a slot at or beyond the array length logs an error and
        // returns null.
        if (slot >= iconMetaData.Length)
        {
            Debug.LogError("Invalid gear slot " + slot);
            return null;
        }
        return iconMetaData[slot].icon;
    }

    public GUI3DLocalizationTextProxy GetSlotName(int slot)
    {
        if (slot >= iconMetaData.Length)
        {
            Debug.LogError("Invalid gear slot " + slot);
            return null;
        }
        // Slot names use "Gears" as the proxy's first argument, unlike the set tooltips.
        return new GUI3DLocalizationTextProxy("Gears", iconMetaData[slot].nameId);
    }

    public Sprite GetEmptyIcon(int slot)
    {
        if (slot >= iconMetaData.Length)
        {
            Debug.LogError("Invalid gear slot " + slot);
            return null;
        }
        return iconMetaData[slot].emptyIcon;
    }
}
