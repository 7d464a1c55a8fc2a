/*
 * Plays the pop-up GUI sound when the GUI3DTransition on the same object enters, both when it is
 * already entering at Awake and on each later transition start event.
 */
using UnityEngine;

[RequireComponent(typeof(GUI3DTransition))]
public class PopFrontSound : MonoBehaviour
{
    private GUI3DTransition transition;
	// Use this for initialization
	public void Awake () 
    {
        transition = GetComponent<GUI3DTransition>();
        if(transition)
        {
            transition.TransitionStartEvent += OnStartTransition;
            // Covers a transition that was already entering before the handler was subscribed.
            if (transition.CurrentState == GUI3DTransition.States.Enter)
                PlaySound(transition.CurrentState);
        }
	}

    private void PlaySound(GUI3DTransition.States state)
    {
        if (state == GUI3DTransition.States.Enter)
            MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_POP_UP_IN);
    }
	
    private void OnStartTransition(GUI3DOnTransitionStartEvent evt)
    {
        PlaySound(evt.Target.CurrentState);
    }
}
