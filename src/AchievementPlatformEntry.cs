/*
 * Maps one achievement to its identifier on an external platform for one environment, filled from
 * a parsed JSON hashtable, with an empty string passed as the default for every field.
 */
using UnityEngine;
using System.Collections;

public class AchievementPlatformEntry : MasterListEntry {
	
	/// <summary>
	/// Expected values of Environment; InitFromJson does not check against them and keeps any
	/// string it reads.
	/// </summary>
	public const string ENVIRONMENT_DEV = "dev";
	public const string ENVIRONMENT_PROD = "prod";
	
	public string AchievementId;
	public string PlatformId;
	public string Environment;
	public string PlatformAchievementId;
	
	public override void InitFromJson(System.Collections.Hashtable ht){
		base.InitFromJson(ht);
		
		this.AchievementId = MiniJSONUtils.GetString(ht, "AchievementId", string.Empty);
		this.PlatformId = MiniJSONUtils.GetString(ht, "PlatformId", string.Empty);
		this.Environment = MiniJSONUtils.GetString(ht, "Environment", string.Empty);
		this.PlatformAchievementId = MiniJSONUtils.GetString(ht, "PlatformAchievementId", string.Empty);
	}
}
