using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Press-and-hold variant of TutorialButton. A hold only starts while the tutorial is inactive, and
/// a completed hold can suppress the normal click.
/// </summary>
public class HoldTutorialButton : TutorialButton {

	///<summary>The duration of the hold.</summary>
	public float holdDuration = 0.5f;

	///<summary>Wheter is in progress of holding.</summary>
	public bool holding;

	///<summary>Wheter we should execute the onClick when done performing the hold.</summary>
	public bool executeOnClickAfterHolding;

	///<summary>The timer holding the current holding time.</summary>
	private float holdTimer;

	/// <summary>The callback to be executed when the hold is done.</summary>
	private System.Action holdCallback;
	
	/// <summary>The callback to be executed when the button is pushed down</summary>
	private System.Action onPointerDownCallback;

	///<summary>Override. Raised when the user released the button. We need to signal that to the hold sistem.</summary>
	public override void OnPointerUp(PointerEventData eventData) {
		// Always stops the hold on release, so releasing before holdDuration leaves holdTimer
		// short and OnPointerClick still fires.
		base.OnPointerUp(eventData);
		StopHolding();
	}

	///<summary>Override. Raised when the user has pressed on the button.</summary>
	public override void OnPointerDown(PointerEventData eventData) {
		base.OnPointerDown(eventData);
		// The pointer-down callback is skipped while the tutorial is active, matching
		// StartHolding, which also refuses to start then.
		if (!MonoBehaviorSingleton<TutorialManager>.Instance.IsActive && onPointerDownCallback != null) {
			onPointerDownCallback();
		}

		StartHolding();
	}

	/// <summary>Override. Raised when the user gets off the button area.</summary>
	public override void OnPointerExit(PointerEventData eventData) {
		// Dragging off the button cancels the hold. holdTimer is kept, so a later click check sees
		// the partial time.
		base.OnPointerExit(eventData);
		StopHolding();

	}

	///<summary>We have performed the hold. Do something.</summary>
	private void OnButtonHold() {
		if (holdCallback != null) {
			holdCallback();
		}
	}

	/// <summary>Override. Raised when the user has made all the necessary actions that will execute the click on the button.</summary>
	public override void OnPointerClick(PointerEventData eventData) {
		// A click passes if the hold never reached holdDuration, or if the button is set to click
		// after holding too. With 0.5 s, a 0.3 s press clicks and a 0.6 s hold does not, unless
		// executeOnClickAfterHolding is set.
		if (executeOnClickAfterHolding || holdTimer < holdDuration) {
			base.OnPointerClick(eventData);
		}
	}

	/// <summary>Update this instance.</summary>
	public override void Update() {
		base.Update();

		if (holding) {
			holdTimer += Time.deltaTime;
			// Strictly greater, so the hold fires on the first frame past holdDuration.
			// StopHolding then makes it fire once per press.
			if (holdTimer > holdDuration) {
				OnButtonHold();
				StopHolding();
			}
		}
	}

	///<summary>Starts the process of holding.</summary>
	private void StartHolding() {
		if (MonoBehaviorSingleton<TutorialManager>.Instance.IsActive) {
			return;
		}
		holding = true;
		// Resetting here means every press measures from zero, and OnPointerClick compares against
		// this press only.
		holdTimer = 0;
	}
		
	///<summary>Stops the process of holding.</summary>
	private void StopHolding() {
		holding = false;
	}

	///<summary>Sets the on hold callback, which is called fired when the button has been held the necessary time.</summary>
	public void SetOnHoldCallback(System.Action callback) {
		holdCallback = callback;
	}
	
	/// <summary>Sets the on pointer down callback, which is called fired when the button has detected a Pointer Down.</summary>
	public void SetOnPointerDownCallback(System.Action callback) {
		onPointerDownCallback = callback;
	}
}
