/*
 * Tutorial action that scrolls the team screen's hero list to a squad hero chosen by optional
 * avatar id, quality and level filters. GetHero holds the matching rule that Validate and Start
 * share. Validate also requires the "Team" GUI to be active and focused, and the hero to be in its
 * displayed list.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlTypeAttribute("TeamScrollToHero")]
public class TutorialActionTeamScrollToHero : TutorialAction
{
	/// <summary>
	/// An empty id, or -1 for quality or level, leaves that filter out.
	/// </summary>
	[XmlAttributeAttribute("avatarId")]
	public string	avatarId = string.Empty;
	
	[XmlAttributeAttribute("quality")]
	public int		quality = -1;
	
	[XmlAttributeAttribute("level")]
	public int		level = -1;
	
	public TutorialActionTeamScrollToHero() {}
	
	public override bool ValidateParameters()
	{
		if (string.IsNullOrEmpty(avatarId) == false && MasterList<AvatarMasterList,AvatarEntry>.Instance.GetEntryById(avatarId) == null)
		{
			return false;
		}
		
		// The level cap depends on quality, so it is checked only when both are set; for example,
		// level 30 fails if that quality's maximum level is 20.
		if (quality != -1 && level != -1)
		{
			if (level > MasterList<AvatarLevelParametersMasterList,AvatarLevelParametersEntry>.Instance.GetMaxLevel((HeroQuality)quality))
			{
				return false;
			}
		}
		
		return true;
	}
	
	public override bool Validate()
	{
		GUI3D 					gui = GUI3DManager.Instance.GetActiveGUI("Team");
		if (gui == null)
		{
			return false;
		}
		if (gui.GetComponent<TeamScreen>().IsFocused() == false)
		{
			return false;
		}
		HeroData				hero = GetHero();
		if (hero == null)
		{
			return false;
		}
		if (gui.GetComponent<TeamScreen>().heroList.Heroes.Contains(hero) == false)
		{
			return false;
		}
		
		return true;
	}
	
	public override void Start()
	{
		HeroData				hero = GetHero();
		GUI3D 					gui = GUI3DManager.Instance.GetActiveGUI("Team");
		gui.GetComponent<TeamScreen>().heroList.ScrollToHero(hero, false);
	}
	
	public HeroData GetHero()
	{
		// Returns the first squad hero that passes every set filter; with all defaults it returns
		// the squad's first hero.
		return GameData.Instance.PlayerData.SquadData.Heroes.Find(x => (string.IsNullOrEmpty(avatarId) || x.AvatarId == avatarId) && (quality == -1 || (int)x.Quality == quality) && (level == -1 || x.Level == level));
	}
}
