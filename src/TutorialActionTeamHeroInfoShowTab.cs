/*
 * Tutorial action that switches the hero info screen to the tab given by its tab attribute.
 * Validate passes only while that screen's GUI is active, and Start looks the GUI up again and
 * calls ShowTab on its screen component.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlTypeAttribute("TeamHeroInfoShowTab")]
public class TutorialActionTeamHeroInfoShowTab : TutorialAction
{
	[XmlAttributeAttribute("tab")]
	public TeamHeroInfoTabIndex		Tab;
	
	public TutorialActionTeamHeroInfoShowTab() {}
	
	public override bool Validate()
	{
		GUI3D							gui = GUI3DManager.Instance.GetActiveGUI(TeamHeroInfoScreen.GUI_NAME);
		if (!gui)
		{
			return false;
		}
		
		return true;
	}
	
	public override void Start()
	{
		GUI3D							gui = GUI3DManager.Instance.GetActiveGUI(TeamHeroInfoScreen.GUI_NAME);
		TeamHeroInfoScreen				teamHeroInfoScreen = gui.GetComponent<TeamHeroInfoScreen>();
		
		teamHeroInfoScreen.ShowTab(Tab);
	}
}
