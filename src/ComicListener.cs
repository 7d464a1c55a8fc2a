/*
 * Passes PlayNextStep and FinishPart calls on to the assigned ComicPart.
 */
using UnityEngine;

public class ComicListener : MonoBehaviour 
{
	public ComicPart part;

	public void PlayNextStep()
	{
		part.PlayNextStep();	
	}

	public void FinishPart()
	{
		part.FinishPart();
	}

}
