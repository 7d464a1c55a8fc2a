/*
 * Tutorial action that scrolls the rune inventory on the hero info screen's gear tab to a rune
 * with a given slot, level and quality. Validate passes only when the hero info GUI is active and
 * such a rune is in the inventory's scroll list. Start repeats the same lookup and scrolls to that
 * rune's item, with no null checks of its own.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlTypeAttribute("RuneInventoryScrollTo")]
public class TutorialActionRuneInventoryScrollTo : TutorialAction
{
	[XmlAttributeAttribute("slot")]
	public int				slot;
	
	[XmlAttributeAttribute("quality")]
	public int				quality;
	
	[XmlAttributeAttribute("level")]
	public int				level;
	
	public TutorialActionRuneInventoryScrollTo() {}
	
	public override bool Validate()
	{
		GUI3D 					gui = GUI3DManager.Instance.GetActiveGUI(TeamHeroInfoScreen.GUI_NAME);
		if (!gui)
		{
			return false;
		}
		
		TeamHeroInfoScreen		teamHeroInfoScreen = gui.GetComponent<TeamHeroInfoScreen>();
		TeamHeroInfoRuneTab 	teamHeroInfoRuneTab = teamHeroInfoScreen.GetTab(TeamHeroInfoTabIndex.Gear) as TeamHeroInfoRuneTab;
		// The first sub-tab of the gear tab is taken as the rune inventory.
		RuneInventoryTab		runeInventoryTab = teamHeroInfoRuneTab.tabs[0] as RuneInventoryTab;
		
		// Find returns the first rune whose slot, level and int-cast quality all equal the
		// configured values, or null when none match.
		RuneData				runeData = runeInventoryTab.runeScrollList.DataItems.Find(x => x.slot == slot && x.level == level && (int)x.quality == quality);
		if (runeData == null)
		{
			return false;
		}
		
		return true;
	}
	
	public override void Start()
	{
		GUI3D 					gui = GUI3DManager.Instance.GetActiveGUI(TeamHeroInfoScreen.GUI_NAME);
		TeamHeroInfoScreen		teamHeroInfoScreen = gui.GetComponent<TeamHeroInfoScreen>();
		TeamHeroInfoRuneTab 	teamHeroInfoRuneTab = teamHeroInfoScreen.GetTab(TeamHeroInfoTabIndex.Gear) as TeamHeroInfoRuneTab;
		RuneInventoryTab		runeInventoryTab = teamHeroInfoRuneTab.tabs[0] as RuneInventoryTab;
		
		// Same predicate as Validate, so Start targets the rune Validate found.
		RuneData				runeData = runeInventoryTab.runeScrollList.DataItems.Find(x => x.slot == slot && x.level == level && (int)x.quality == quality);
		RuneInventoryGUI		runeInventoryGUI = runeInventoryTab.runeScrollList.GetItemFromDataItem(runeData);
		runeInventoryTab.runeScrollList.ScrollTo(runeInventoryGUI, false, 0.25f);
	}
}
