using UnityEngine;

/// <summary>
/// A list of screen transitions placed in the scene; it adds them to the GUI3DManager's
/// TransitionManager when the scene starts.
/// </summary>
public abstract class GUI3DTransitionList : MonoBehaviour
{
	private void Start()
	{
		LoadList(GUI3DManager.Instance.TransitionManager);
	}

	public abstract void LoadList(GUI3DTransitionManager tm);
}
