/*
 * Condition that holds while the squad has a hero passing optional avatar id, quality and level
 * filters, where an empty id or -1 turns a filter off. ValidateParameters rejects an unknown
 * avatar id. When both quality and level are set, it also rejects a level above that quality's
 * maximum. ToString prints the three filters.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlTypeAttribute("HasHero")]
public class TutorialConditionHasHero : TutorialCondition
{
	[XmlAttributeAttribute("avatarId")]
	public string	avatarId = string.Empty;
	
	[XmlAttributeAttribute("quality")]
	public int		quality = -1;
	
	[XmlAttributeAttribute("level")]
	public int		level = -1;
	
	public TutorialConditionHasHero() {}
	
	public override bool ValidateParameters()
	{
		if (string.IsNullOrEmpty(avatarId) == false && MasterList<AvatarMasterList,AvatarEntry>.Instance.GetEntryById(avatarId) == null)
		{
			return false;
		}
		
		if (quality != -1 && level != -1)
		{
			if (level > MasterList<AvatarLevelParametersMasterList,AvatarLevelParametersEntry>.Instance.GetMaxLevel((HeroQuality)quality))
			{
				return false;
			}
		}
		
		return true;
	}
		
	public override bool Evaluate()
	{
		return (GetHero() != null);
	}
	
	public override string ToString()
	{
		return string.Format("TutorialConditionHasHero avatarId: {0} quality: {1} level: {2}", avatarId, quality, level);
	}
	
	public HeroData GetHero()
	{
		// With every filter at its default, any hero matches, so the condition holds whenever the
		// squad is not empty.
		return GameData.Instance.PlayerData.SquadData.Heroes.Find(x => (string.IsNullOrEmpty(avatarId) || x.AvatarId == avatarId) && (quality == -1 || (int)x.Quality == quality) && (level == -1 || x.Level == level));
	}
}
