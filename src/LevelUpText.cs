using UnityEngine;

////
/// This Script controlls the 'Level Up' Notification
//////
public class LevelUpText : MonoBehaviour {
	
	public GameObject textContainer; 				// This is the object that holds the level up Text Plane
	public GUI3DTransition textTransition; 			// This holds the transition script from 'GUI3DTransiton Kit'

	////
	/// Enables the Level Up Text
	////
	public void LevelUp()
	{
		// Activating the container first means the intro transition runs on a visible object;
		// calling the transition while it is inactive would show nothing.
		textContainer.SetActive(true);
		textTransition.StartIntroTransition();
	}
	
	////
	/// Disables the Level Up Text and resets its transition
	////
	public void SetOff()
	{
		textContainer.SetActive(false);
		// Resetting here lets the next LevelUp call play the intro again from the start.
		textTransition.Reset();
	}
}
