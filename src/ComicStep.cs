/*
 * Plays a single comic step by running its overlay outro and showing its subtitle with an intro
 * transition. EndStep plays the subtitle outro.
 */
using UnityEngine;

public class ComicStep : MonoBehaviour 
{
	public GUI3DTransition overlayTransition;
	public GUI3DTransition subtitleTransition;
	public GUI3DText subtitle;

	/// <summary>
	/// Keeps the subtitle hidden until PlayStep turns it on.
	/// </summary>
	public void Awake()
	{
		if (subtitleTransition)
		{
			subtitleTransition.gameObject.SetActive(false);
		}
	}

	public void PlayStep()
	{

		if (overlayTransition)
		{
			overlayTransition.StartOutroTransition();
		}

		if (subtitleTransition)
		{
			subtitleTransition.gameObject.SetActive(true);
			subtitleTransition.StartIntroTransition();
		}

	}

	public void EndStep()
	{
		if (subtitleTransition)
		{
			subtitleTransition.StartOutroTransition();
		}
	}
}
