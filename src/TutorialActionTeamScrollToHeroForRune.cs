/*
 * Tutorial action that scrolls the team screen's hero list to the first usable squad hero with no
 * rune equipped in the configured slot. Validate requires the "Team" GUI to be active and focused
 * and such a hero to exist. Start looks the hero up again and returns without scrolling if none is
 * found.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlTypeAttribute("TeamScrollToHeroForRune")]
public class TutorialActionTeamScrollToHeroForRune : TutorialAction
{
	[XmlAttributeAttribute("RuneSlot")]
	public int RuneSlot;
	
	public TutorialActionTeamScrollToHeroForRune() {}
	
	public override bool ValidateParameters()
	{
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
		if (GetHeroThatCanEquipRune() == null)
		{
			return false;
		}
		
		return true;
	}
	
	public override void Start()
	{
		HeroData				hero = GetHeroThatCanEquipRune();
		if (hero == null)
		{
			return;
		}
		GUI3D 					gui = GUI3DManager.Instance.GetActiveGUI("Team");
		gui.GetComponent<TeamScreen>().heroList.ScrollToHero(hero, false);
	}
	
	private HeroData GetHeroThatCanEquipRune()
	{
		HeroData hero = GameData.Instance.PlayerData.SquadData.Heroes.Find(x => x.IsUsable && x.GetEquippedRuneAtSlot(RuneSlot) == null);
		return hero;
	}
}
