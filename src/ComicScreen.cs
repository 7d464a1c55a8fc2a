/*
 * Shows a comic sequence made of parts, one after another, and closes itself after the last part
 * or when the skip button is used. The static flags keep track of whether the comic has started or
 * finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComicScreen : GUI3DScreen 
{
	private static string GUI_NAME = "ComicScreen";
	public ComicPart[] parts;
	/// <summary>
	/// The flags are static so other code can query them through Show and Hide without holding an
	/// instance.
	/// </summary>
	private static bool hasFinished = false;
	private static bool hasStarted = false;
	/// <summary>
	/// Starts at -1 so the first PlayNextPart starts parts[0].
	/// </summary>
	private int currentPart = -1;
	private CounterTimer skipButtonTimer = null;
	private float buttonTimerOn = 3.0f;

	//UI elements

	public Button skipButton;

	public GUI3DGenericTransition buttonTransition;

	public static bool HasFinished
	{
		get
		{
			return hasFinished;
		}
	}

	public static bool HasStarted
	{
		get
		{
			return hasStarted;
		}
	}

	public static void Show()
	{
		hasFinished = false;
		hasStarted = true;
		MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME);
	}

	private void Hide()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.DeactivateGUI(GUI_NAME);
		hasFinished = true;
	}

	protected override void OnGui3DInit ()
	{
		currentPart = -1;
		// The listener is added on each init, so every activation adds one more.
		skipButton.onClick.AddListener(OnSkipButtonClicked);
		
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i].HidePart() ;
		}
		
		PlayNextPart();
	}

	/// <summary>
	/// With 3 parts, the fourth call moves currentPart to 3, which equals Length, and the screen
	/// hides. Earlier calls each start the next part.
	/// </summary>
	public void PlayNextPart()
	{
		if (parts.Length > currentPart + 1)
		{
			parts[currentPart + 1].StartPart(this);
		}

		currentPart++;
		
		if (currentPart == parts.Length)
		{
			Hide();	
		}

	}

	/// <summary>
	/// Any key press shows the skip button for buttonTimerOn seconds (3). Unscaled time keeps the
	/// countdown running even when the time scale is 0.
	/// </summary>
	public void Update()
	{
		// While the timer is running, more key presses do not restart it.
		if (Input.anyKeyDown && skipButtonTimer == null)
		{
			skipButtonTimer = new CounterTimer(buttonTimerOn);
			buttonTransition.Reset();
			buttonTransition.StartTransition();
		}


		if (skipButtonTimer != null)
		{
			skipButtonTimer.Update(Time.unscaledDeltaTime);
			
			if (skipButtonTimer.Finished)
			{
				buttonTransition.StartOutroTransition();
				skipButtonTimer = null ;
			}
		}


	}

	/// <summary>
	/// Skipping hides the screen at once and sets HasFinished.
	/// </summary>
	private void OnSkipButtonClicked()
	{
		Hide();
	}


}
