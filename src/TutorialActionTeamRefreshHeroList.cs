/*
 * Tutorial action that rebuilds the hero list of the GUI named "Team" with no sorting. Validate
 * passes only when that GUI is active and its team screen is focused.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlTypeAttribute("TeamRefreshHeroList")]
public class TutorialActionTeamRefreshHeroList : TutorialAction
{
	public TutorialActionTeamRefreshHeroList() {}
	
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
		
		return true;
	}
	
	public override void Start()
	{
		GUI3D 					gui = GUI3DManager.Instance.GetActiveGUI("Team");
		gui.GetComponent<TeamScreen>().UpdateHeroesList(SortingHeroesTypes.None);
	}
}
