/// <summary>
/// What a tutorial script step does once its conditions hold. Start runs only after Validate
/// passes.
/// </summary>
public abstract class TutorialAction
{
	/// <summary>
	/// Checks the XML parameters against the master lists (editor validation).
	/// </summary>
	public virtual bool ValidateParameters()
	{
		return true;
	}

	/// <summary>
	/// False while the action can't run yet; the step waits for it.
	/// </summary>
	public virtual bool Validate()
	{
		return true;
	}

	public abstract void Start();
}
