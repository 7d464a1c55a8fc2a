/*
 * Tutorial action that scrolls the hero list on the hero info screen's skill tab to a hero with a
 * given avatar id, quality and level. ValidateParameters requires the avatar id to exist in the
 * avatar master list. Validate requires the hero info GUI to be active and a matching hero to be
 * in the skill tab's list. Start repeats the lookup and scrolls to that hero's item.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlTypeAttribute("TeamHeroInfoSkillScrollToHero")]
public class TutorialActionTeamHeroInfoSkillScrollToHero : TutorialAction
{
	[XmlAttributeAttribute("avatarId")]
	public string			AvatarId;
	
	[XmlAttributeAttribute("avatarQuality")]
	public int				AvatarQuality;
	
	[XmlAttributeAttribute("avatarLevel")]
	public int				AvatarLevel;
	
	public TutorialActionTeamHeroInfoSkillScrollToHero() {}
	
	public override bool ValidateParameters()
	{
		if (MasterList<AvatarMasterList,AvatarEntry>.Instance.GetEntryById(AvatarId) == null)
		{
			return false;
		}
		
		return true;
	}
	
	public override bool Validate()
	{
		GUI3D 					gui = GUI3DManager.Instance.GetActiveGUI(TeamHeroInfoScreen.GUI_NAME);
		if (!gui)
		{
			return false;
		}
		TeamHeroInfoScreen		teamHeroInfoScreen = gui.GetComponent<TeamHeroInfoScreen>();
		TeamHeroInfoSkillTab	teamHeroInfoSkillTab = teamHeroInfoScreen.GetTab(TeamHeroInfoTabIndex.Skill) as TeamHeroInfoSkillTab;
		
		HeroData		data = teamHeroInfoSkillTab.heroScrollList.DataItems.Find(x => x.AvatarId == AvatarId && (int)x.Quality == AvatarQuality && x.Level == AvatarLevel);
		if (data == null)
		{
			return false;
		}
		
		return true;
	}
	
	public override void Start()
	{
		GUI3D 					gui = GUI3DManager.Instance.GetActiveGUI(TeamHeroInfoScreen.GUI_NAME);
		TeamHeroInfoScreen		teamHeroInfoScreen = gui.GetComponent<TeamHeroInfoScreen>();
		TeamHeroInfoSkillTab	teamHeroInfoSkillTab = teamHeroInfoScreen.GetTab(TeamHeroInfoTabIndex.Skill) as TeamHeroInfoSkillTab;
		
		// Uses Find like Validate, so with duplicate matches it targets the first one, the same
		// hero Validate found.
		HeroData		data = teamHeroInfoSkillTab.heroScrollList.DataItems.Find(x => x.AvatarId == AvatarId && (int)x.Quality == AvatarQuality && x.Level == AvatarLevel);
		HeroGUI			heroGUI = teamHeroInfoSkillTab.heroScrollList.GetItemFromDataItem(data);
		teamHeroInfoSkillTab.heroScrollList.ScrollTo(heroGUI, false, 0.25f);
	}
}
