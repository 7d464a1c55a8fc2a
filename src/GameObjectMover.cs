/*
 * Moves its object toward a target transform over a set time, then destroys the object when the
 * time is up or the target is gone.
 */
using UnityEngine;

public class GameObjectMover : MonoBehaviour 
{
	private Transform target;
	private float targetTime;
	private float time = 0;

	public void MoveTo(Transform target, float time)
	{
		this.target = target;
		this.targetTime = time;
	}
	
	public void Update () 
	{
		if (!target)
		{
			Destroy(gameObject);
			return;
		}

		time += Time.deltaTime;
		transform.position = Vector3.Lerp(transform.position, target.position, time / targetTime);

		if (time >= targetTime)
		{
			Destroy(gameObject);
		}
	}
}
