/*
 * Builds one pool per buff prefab, keyed by the prefab's type and pre-sized to five instances.
 * GetBuff hands out an element from the matching pool, or null when no prefab has that type.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarBuffFactory : MonoBehaviorSingleton<AvatarBuffFactory>
{
    public AvatarBuffElement[] prefabs;

    private Dictionary<AttributeModifierClassification, ExtendablePool<AvatarBuffElement>> buffMap = new Dictionary<AttributeModifierClassification, ExtendablePool<AvatarBuffElement>>();

    protected override void Initialize()
    {
        for (int i = 0; i < prefabs.Length; i++)
        {
            ExtendablePool<AvatarBuffElement> pool = new ExtendablePool<AvatarBuffElement>(prefabs[i], transform);
            pool.SetInitialSize(5);
            // If two prefabs share a type, the later prefab's pool replaces the earlier one in the
            // map.
            buffMap[prefabs[i].type] = pool;
        }
    }

    public AvatarBuffElement GetBuff(AttributeModifierClassification classification) {
        if (buffMap.ContainsKey(classification)) {
            return buffMap[classification].Retrieve();
        }
        return null;
    }
}
