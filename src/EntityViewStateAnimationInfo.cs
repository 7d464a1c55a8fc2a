/*
 * Plain data holder for an animation's length and its attack, move and return times.
 */
using UnityEngine;

public class EntityViewStateAnimationInfo
{
	public float length;
	public float[] attackTimes;
	public float moveStartTime;
	public float moveEndTime;
	public float returnStartTime;
	public float returnEndTime;
}
