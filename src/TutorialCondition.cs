/// <summary>
/// What a tutorial script step waits for before it runs its actions. A condition is started once
/// it validates, then evaluated each frame until every condition of the step holds; the step
/// stops it when it moves on or the tutorial stops.
/// </summary>
public abstract class TutorialCondition
{
	/// <summary>
	/// Checks the XML parameters against the master lists (editor validation).
	/// </summary>
	public virtual bool ValidateParameters()
	{
		return true;
	}

	/// <summary>
	/// False while the condition can't be started yet.
	/// </summary>
	public virtual bool Validate()
	{
		return true;
	}

	public virtual void Start()
	{
	}

	public abstract bool Evaluate();

	public virtual void Stop()
	{
	}
}
