/*
 * Tutorial condition that waits for a click on the team screen button of the first usable squad
 * hero with no rune in the configured slot. OnStart finds that button, points an arrow and
 * optional localized text at it, and reactivates the back GUIs. It then returns the button's event
 * data to the event-condition base class. OnStop hides the tutorial screen, and Validate fails
 * when no such hero exists.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlTypeAttribute("WaitClickHeroForRune")]
public class TutorialConditionClickHeroForRune : TutorialConditionEvent
{
	[XmlAttributeAttribute("RuneSlot")]
	public int RuneSlot;
	
	/// <summary>
	/// Registers the condition for button-click events with the base class.
	/// </summary>
	public TutorialConditionClickHeroForRune() : base(TutorialEventType.ButtonClick) {}

	protected override string OnStart()
	{
		TutorialButton button = FindButton();
		// Stays empty when no button is found, so both the error message and the returned event
		// data are empty.
		string eventData = string.Empty;
		if (button != null)
		{
			eventData = button.EventData;
			
			TutorialScreen.Instance.ShowArrow(button.ArrowOrientation, GUI3DManager.Instance.GetParentCanvasCamera(button.gameObject), button.ArrowTransformToFollow, Vector3.zero, button.ArrowOffset);
			if (!string.IsNullOrEmpty(button.TextId))
			{
				// Looks the text id up in the TutorialTexts table, passing "!NO_FOUND!" as the
				// fallback.
				TutorialScreen.Instance.ShowText(GUI3DLocalization.Instance.GetText("TutorialTexts", button.TextId, "!NO_FOUND!"), GUI3DManager.Instance.GetParentCanvasCamera(button.gameObject), button.ArrowTransformToFollow, Vector3.zero, button.TextOffset);
			}
			TutorialScreen.Instance.ReactivateBackGUIs();
		}
		else
		{
			Debug.LogError("No button with eventType " + TutorialEventType.ButtonClick + " and eventData " + eventData + " found");
		}
		return eventData;
	}
	
	protected override void OnEvaluate()
	{
	}
	
	protected override void OnStop()
	{
		TutorialScreen.Instance.Hide();
	}
	
	public override bool Validate()
	{
		if (GetHeroThatCanEquipRune() == null)
		{
			return false;
		}
		return true;
	}
	
	private TutorialButton FindButton()
	{
		GUI3D 					gui = GUI3DManager.Instance.GetActiveGUI("Team");
		
		TeamScreen				teamScreen = gui.GetComponent<TeamScreen>();
		
		HeroData				hero = GetHeroThatCanEquipRune();
		if (hero == null)
		{
			return null;
		}
		
		// Matches the hero by reference against each hero button in the list.
		TeamHeroButton 			btn = teamScreen.heroList.HeroesButtons.Find(x => x.Hero == hero);
		if (btn == null)
		{
			return null;
		}
		return btn.button;
	}
	
	private HeroData GetHeroThatCanEquipRune()
	{
		HeroData hero = GameData.Instance.PlayerData.SquadData.Heroes.Find(x => x.IsUsable && x.GetEquippedRuneAtSlot(RuneSlot) == null);
		return hero;
	}
}
