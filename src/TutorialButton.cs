using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A button the tutorial can point at: a click tells the tutorial (ButtonClick with EventData),
/// and the prefab says where the tutorial's arrow and text go. Its interactable state follows
/// ManuallyInteractable and ShouldBeInteractable every frame.
/// </summary>
public class TutorialButton : Button
{
	public string TextId = "";
	public Transform ArrowTransformToFollow;
	public Vector3 ArrowOffset;
	public Vector3 TextOffset;
	public ArrowOrientation ArrowOrientation;

	private bool manuallyInteractable = true;
	private string eventData = "";

	/// <summary>Whether the game wants the button usable; see SetButtonInteractable.</summary>
	public bool ManuallyInteractable
	{
		get { return manuallyInteractable; }
		set
		{
			manuallyInteractable = value;
			interactable = manuallyInteractable && ShouldBeInteractable();
		}
	}

	/// <summary>Identifies the click to the tutorial.</summary>
	public string EventData
	{
		get { return eventData; }
		set { eventData = value; }
	}

	/// <summary>Sets ManuallyInteractable on a TutorialButton, interactable on any other button.</summary>
	public static void SetButtonInteractable(Button button, bool value)
	{
		TutorialButton tutorialButton = button as TutorialButton;
		if (tutorialButton)
		{
			tutorialButton.ManuallyInteractable = value;
		}
		else
		{
			button.interactable = value;
		}
	}

	public virtual void Update()
	{
		interactable = manuallyInteractable && ShouldBeInteractable();
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		bool clickable = IsInteractable();
		base.OnPointerClick(eventData);
		if (clickable)
		{
			TutorialEventDispatcher.Dispatch(TutorialEventType.ButtonClick, EventData);
		}
	}

	protected virtual bool ShouldBeInteractable()
	{
		return true;
	}
}
