/// <summary>Raised when a GUI3DTransition starts; Target is the transition.</summary>
public class GUI3DOnTransitionStartEvent
{
	public GUI3DTransition Target;

	public GUI3DOnTransitionStartEvent(GUI3DTransition target)
	{
		Target = target;
	}
}
