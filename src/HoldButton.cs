using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A button that also reports a press held for holdDuration, and the moment it is pressed down. A
/// completed hold suppresses the click unless executeOnClickAfterHolding is set.
/// </summary>
public class HoldButton : Button
{
	public float holdDuration = 0.5f;
	public bool executeOnClickAfterHolding;

	private bool holding;
	private float holdTimer;
	private Action holdCallback;
	private Action onPointerDownCallback;

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		if (onPointerDownCallback != null)
		{
			onPointerDownCallback();
		}
		holding = true;
		holdTimer = 0f;
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		holding = false;
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		holding = false;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (executeOnClickAfterHolding || holdTimer < holdDuration)
		{
			base.OnPointerClick(eventData);
		}
	}

	private void Update()
	{
		if (holding)
		{
			holdTimer += Time.deltaTime;
			if (holdTimer > holdDuration)
			{
				holding = false;
				if (holdCallback != null)
				{
					holdCallback();
				}
			}
		}
	}

	/// <summary>Sets the callback of a completed hold (replacing the one before).</summary>
	public void SetOnHoldCallback(Action callback)
	{
		holdCallback = callback;
	}

	/// <summary>Sets the callback of a press (replacing the one before).</summary>
	public void SetOnPointerDownCallback(Action callback)
	{
		onPointerDownCallback = callback;
	}
}
