/*
 * Resolves avatar ids to portrait images. Textures come from the avatar's hero prefab, with a
 * faction-based choice when that prefab is the generic hero. Sprites come from a name-keyed map
 * built from the inspector array at initialization.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GenericHeroPortraitMetaData
{
    public string factionId;
    public Texture texture;
}

public class PortraitFactory : MonoBehaviorSingleton<PortraitFactory>
{
    public GenericHeroPortraitMetaData[] genericHeroPortraits;

    public Sprite[] portraitSprites;
    private Dictionary<string, Sprite> spriteMap = new Dictionary<string, Sprite>();

    protected override void Initialize()
    {
        for (int i = 0; i < portraitSprites.Length; ++i)
        {
            // The indexer overwrites, so when two sprites share a name the later one is kept.
            spriteMap[portraitSprites[i].name] = portraitSprites[i];
        }
    }

    public Texture GetPortraitForAvatar(string avatarId)
    {
        AvatarEntry entry = MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(avatarId);
        if (entry != null)
        {
            GameObject heroPrefab = MonoBehaviorSingleton<HeroFactory>.Instance.GetHeroPrefab(entry.Model, entry.Id, false);
            if (heroPrefab)
            {
                // For the generic prefab, the portrait is picked by the avatar's faction; with no
                // faction match, it falls through to the prefab's own AvatarViewInfo portrait.
                if (heroPrefab == MonoBehaviorSingleton<HeroFactory>.Instance.genericHeroPrefab)
                {
                    for (int i = 0; i < genericHeroPortraits.Length; ++i)
                    {
                        if (genericHeroPortraits[i].factionId == entry.FactionType)
                        {
                            return genericHeroPortraits[i].texture;
                        }
                    }
                }

                AvatarViewInfo avatarInfo = heroPrefab.GetComponent<AvatarViewInfo>();
                if (avatarInfo && avatarInfo.portrait)
                {
                    return avatarInfo.portrait;
                }
            }
        }

        // An unknown avatar, a missing prefab or a missing portrait all give null.
        return null;
    }

    public Sprite GetPortraitSpriteForAvatar(string avatarId)
    {
        AvatarEntry entry = MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(avatarId);
        // Keyed by the entry's PortraitId, not the avatar id. A missing entry, null id or unmapped
        // id gives null.
        if (entry != null && entry.PortraitId != null && spriteMap.ContainsKey(entry.PortraitId))
        {
            return spriteMap[entry.PortraitId];
        }

        return null;
    }
}
