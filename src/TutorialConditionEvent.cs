/// <summary>
/// A condition that holds once the dispatcher has passed it an event of its type whose data is
/// the one OnStart returned. It listens from Start to Stop.
/// </summary>
public abstract class TutorialConditionEvent : TutorialCondition
{
	private TutorialEventType eventType;
	private string eventData;
	private bool received;

	protected TutorialConditionEvent(TutorialEventType eventType)
	{
		this.eventType = eventType;
	}

	public override void Start()
	{
		received = false;
		eventData = OnStart();
		TutorialEventDispatcher.AddListener(OnTutorialEvent);
	}

	public override bool Evaluate()
	{
		OnEvaluate();
		return received;
	}

	public override void Stop()
	{
		TutorialEventDispatcher.RemoveListener(OnTutorialEvent);
		OnStop();
	}

	/// <summary>
	/// Returns the data of the event to wait for.
	/// </summary>
	protected virtual string OnStart()
	{
		return string.Empty;
	}

	protected virtual void OnEvaluate()
	{
	}

	protected virtual void OnStop()
	{
	}

	private void OnTutorialEvent(TutorialEvent tutorialEvent)
	{
		if (tutorialEvent.Type == eventType && tutorialEvent.Data == eventData)
		{
			received = true;
		}
	}
}
