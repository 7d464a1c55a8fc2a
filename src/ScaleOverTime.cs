using UnityEngine;

/// <summary>
/// Once enabled, scales the object from its scale at that moment to endScale over duration seconds.
/// </summary>
public class ScaleOverTime : MonoBehaviour
{
	public Vector3 endScale = Vector3.one;
	public float duration = 1;

	private Vector3 startScale;
	private float time;

	private void OnEnable()
	{
		startScale = transform.localScale;
		time = 0;
	}

	private void Update()
	{
		time += Time.deltaTime;
		float t = duration > 0 ? time / duration : 1;
		transform.localScale = Vector3.Lerp(startScale, endScale, t);
	}
}
