/*
 * Plays one part of a comic as a series of steps, then hands control back to its ComicScreen to
 * start the next part.
 */
using UnityEngine;

public class ComicPart : MonoBehaviour 
{
	public ComicStep[] steps;
	public GUI3DTransition transition;
	private ComicScreen screen;
	/// <summary>
	/// A value of -1 means no step has played yet, so the first PlayNextStep plays steps[0].
	/// </summary>
	private int currentStep = -1;

	public void HidePart()
	{
		gameObject.SetActive(false);
	}

	public void StartPart(ComicScreen screen)
	{
		gameObject.SetActive(true);
		this.screen = screen;
		currentStep = -1;
		
		PlayNextStep();

		if (transition)
		{
			transition.StartIntroTransition();
		}
	}

	/// <summary>
	/// Worked example with 2 steps, starting at -1. The first call plays step 0. The next call
	/// plays step 1 and ends step 0. The third call ends step 1 and sets currentStep to 2, which
	/// equals Length, so the screen advances.
	/// </summary>
	public void PlayNextStep()
	{
		if (steps.Length > currentStep + 1)
		{
			steps[currentStep + 1].PlayStep();
		}
		
		HideCurrentStep();
		
		currentStep++;
		
		if (currentStep == steps.Length)
		{
			screen.PlayNextPart();	
		}

	}

	private void HideCurrentStep()
	{
		if (currentStep >= 0 && steps.Length > currentStep)
		{
			steps[currentStep].EndStep();
		}
	}

	/// <summary>
	/// Tells the screen to advance before this part hides. Without an outro transition the part is
	/// deactivated at once.
	/// </summary>
	public void FinishPart()
	{
		screen.PlayNextPart();
		if (transition)
		{
			transition.StartOutroTransition();
		}
		else
		{
			HidePart();
		}
	}

}
