using UnityEngine;
using System.Collections.Generic;

/**
 * Data structure used to bind icons and localization ids to effect ids on the masterlist.
 * */
[System.Serializable]
public class StatusEffectMetadata
{
	public string effectId;
	public string localizationId;
	public Sprite icon;
}


/**
 * Stores and manages status effect metadata
 * */
public class StatusEffectManager : MonoBehaviorSingleton<StatusEffectManager>
{
	/**
	 * Stores a collection of metadata bundles.
	 * */
	public StatusEffectMetadata[] data;


	/// <summary>
	/// Filled once in Initialize from the inspector array; lookups by effect id avoid scanning the
	/// array.
	/// </summary>
	private Dictionary<string, StatusEffectMetadata> dataMap = new Dictionary<string, StatusEffectMetadata>();
	
	protected override void Initialize()
	{
		for(int i=0; i<data.Length; i++)
		{
			// Dictionary.Add throws on a repeated effect id, so each id may appear only once in
			// the data array.
			dataMap.Add(data[i].effectId, data[i]);
		}
	}

	/**
	 * Gets the icon for the effect id
	 * */
    public Sprite GetEffectIcon(string effectId)
    {
        // Unknown ids give a warning and null, so callers must handle a missing icon.
        if (dataMap.ContainsKey(effectId))
		{
			return dataMap[effectId].icon;
		}
        else
        {
			Debug.LogWarning("Missing effect icon " + effectId);
            return null;
        }
    }

	/**
	 * Gets the localization proxy for the effect. This proxy points to the localization key for the effect details. 
	 * */
    public GUI3DLocalizationTextProxy GetEffectLocalizationProxy(string effectId)
    {
        if (dataMap.ContainsKey(effectId))
		{
	        // The key is read from the "Effects" localization table.
	        return new GUI3DLocalizationTextProxy("Effects", dataMap[effectId].localizationId);
		}
		else
		{
			Debug.LogWarning("Missing effect localization id " + effectId);
			return null;
		}	
    }

}
