using UnityEngine;

/// <summary>
/// Turns the object back and forth around an axis from its starting local rotation.
/// </summary>
public class OscillateRotation : MonoBehaviour
{
	public Vector3 axis = Vector3.forward;
	public float amplitude = 10;
	public float frequency = 1;

	private Quaternion startRotation;
	private float time;

	private void Awake()
	{
		startRotation = transform.localRotation;
	}

	private void Update()
	{
		time += Time.deltaTime;
		transform.localRotation = startRotation * Quaternion.AngleAxis(amplitude * Mathf.Sin(time * frequency * 2 * Mathf.PI), axis);
	}
}
