/// <summary>Raised when a GUI3DTransition ends; Target is the transition.</summary>
public class GUI3DOnTransitionEndEvent
{
	public GUI3DTransition Target;

	public GUI3DOnTransitionEndEvent(GUI3DTransition target)
	{
		Target = target;
	}
}
