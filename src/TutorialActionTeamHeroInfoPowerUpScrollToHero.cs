/*
 * Tutorial action that scrolls the hero list on the hero info screen's power-up tab to a hero with
 * a given avatar id, quality and level. ValidateParameters checks the avatar id against the avatar
 * master list. Validate requires the hero info GUI to be active and a matching hero to be in the
 * power-up tab's list. Start repeats the lookup and scrolls to that hero's item.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlTypeAttribute("TeamHeroInfoPowerUpScrollToHero")]
public class TutorialActionTeamHeroInfoPowerUpScrollToHero : TutorialAction
{
	[XmlAttributeAttribute("avatarId")]
	public string			AvatarId;
	
	[XmlAttributeAttribute("avatarQuality")]
	public int				AvatarQuality;
	
	[XmlAttributeAttribute("avatarLevel")]
	public int				AvatarLevel;
	
	public TutorialActionTeamHeroInfoPowerUpScrollToHero() {}
	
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
		GUI3D							gui = GUI3DManager.Instance.GetActiveGUI(TeamHeroInfoScreen.GUI_NAME);
		if (!gui)
		{
			return false;
		}
		TeamHeroInfoScreen				teamHeroInfoScreen = gui.GetComponent<TeamHeroInfoScreen>();
		TeamHeroInfoPowerUpTab			teamHeroInfoPowerUpTab = teamHeroInfoScreen.GetTab(TeamHeroInfoTabIndex.PowerUp) as TeamHeroInfoPowerUpTab;
		
		// Quality is compared after casting the hero's quality to int, so the attribute holds the
		// quality's numeric value.
		HeroData		data = teamHeroInfoPowerUpTab.heroScrollList.DataItems.Find(x => x.AvatarId == AvatarId && (int)x.Quality == AvatarQuality && x.Level == AvatarLevel);
		if (data == null)
		{
			return false;
		}
		
		return true;
	}
	
	public override void Start()
	{
		GUI3D							gui = GUI3DManager.Instance.GetActiveGUI(TeamHeroInfoScreen.GUI_NAME);
		TeamHeroInfoScreen				teamHeroInfoScreen = gui.GetComponent<TeamHeroInfoScreen>();
		TeamHeroInfoPowerUpTab			teamHeroInfoPowerUpTab = teamHeroInfoScreen.GetTab(TeamHeroInfoTabIndex.PowerUp) as TeamHeroInfoPowerUpTab;
		
		// Start uses FindLast while Validate uses Find, so with duplicate matches Start scrolls to
		// the last one in the list.
		HeroData		data = teamHeroInfoPowerUpTab.heroScrollList.DataItems.FindLast(x => x.AvatarId == AvatarId && (int)x.Quality == AvatarQuality && x.Level == AvatarLevel);
		HeroGUI			heroGUI = teamHeroInfoPowerUpTab.heroScrollList.GetItemFromDataItem(data);
		teamHeroInfoPowerUpTab.heroScrollList.ScrollTo(heroGUI, false, 0.25f);
	}
}
