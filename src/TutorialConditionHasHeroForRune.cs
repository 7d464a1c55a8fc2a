/*
 * Condition that holds while the squad has a usable hero with no rune equipped in the configured
 * slot, using the same lookup as the rune scroll action and click condition; ToString reports the
 * slot.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlTypeAttribute("HasHeroForRune")]
public class TutorialConditionHasHeroForRune : TutorialCondition
{
	[XmlAttributeAttribute("RuneSlot")]
	public int RuneSlot;
	
	public TutorialConditionHasHeroForRune() {}
	
	public override bool Evaluate()
	{
		return (GetHeroThatCanEquipRune() != null);
	}
	
	public override string ToString()
	{
		return string.Format("TutorialConditionHasHeroForRune {0}", RuneSlot);
	}
	
	private HeroData GetHeroThatCanEquipRune()
	{
		HeroData hero = GameData.Instance.PlayerData.SquadData.Heroes.Find(x => x.IsUsable && x.GetEquippedRuneAtSlot(RuneSlot) == null);
		return hero;
	}
}
