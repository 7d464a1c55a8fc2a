using UnityEngine;

/// <summary>
/// Moves the object back and forth around its starting local position moved by offset.
/// </summary>
public class OscillatePosition : MonoBehaviour
{
	public Vector3 offset;
	public Vector3 amplitude = new Vector3(0, 10, 0);
	public float frequency = 1;

	private Vector3 startPosition;
	private float time;

	private void Awake()
	{
		startPosition = transform.localPosition;
	}

	private void Update()
	{
		time += Time.deltaTime;
		transform.localPosition = startPosition + offset + amplitude * Mathf.Sin(time * frequency * 2 * Mathf.PI);
	}
}
