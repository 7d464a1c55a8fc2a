/*
 * Jiggles its object around the position recorded by Shake, with sine waves of a different
 * frequency on each axis and a shrinking amplitude. Once the shake time has passed, it restores
 * that position and removes itself.
 */
using UnityEngine;

public class GameObjectShaker : MonoBehaviour
{
	float shakeTime;
	float time;
	float amplitude;
	Vector3 startingPosition;

	public void Shake(float time, float amplitude)
	{
		shakeTime = time;
		this.amplitude = amplitude;
		this.startingPosition = transform.position;
	}

	public void Update()
	{
		time += Time.deltaTime;
		amplitude = Mathf.Lerp(amplitude, 0, time / shakeTime);
		float p0 = Time.realtimeSinceStartup * 7;
		float p1 = Time.realtimeSinceStartup * 13;
		float p2 = Time.realtimeSinceStartup * 23;

		transform.position = startingPosition + new Vector3(Mathf.Sin(p0) * amplitude, Mathf.Sin(p1) * amplitude, Mathf.Sin(p2) * amplitude);

		if (time > shakeTime)
		{
			transform.position = startingPosition;
			// Only this component is removed; the object itself stays in place at its starting
			// position.
			Object.Destroy(this);
		}
	}
}
