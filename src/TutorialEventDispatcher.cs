/// <summary>
/// Hands the game's tutorial events to whoever listens (the event conditions of the running
/// tutorial step). An event nobody waits for is lost.
/// </summary>
public static class TutorialEventDispatcher
{
	private static OnTutorialEvent listeners;

	public static void AddListener(OnTutorialEvent listener)
	{
		listeners += listener;
	}

	public static void RemoveListener(OnTutorialEvent listener)
	{
		listeners -= listener;
	}

	public static void Dispatch(TutorialEventType type, string data = "")
	{
		// The delegate is a snapshot, so a listener may remove itself while it is called.
		OnTutorialEvent current = listeners;
		if (current != null)
		{
			current(new TutorialEvent(type, data));
		}
	}
}
