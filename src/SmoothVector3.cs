using UnityEngine;

/// <summary>
/// A position that eases toward its Target on each Update.
/// </summary>
public class SmoothVector3
{
	private Vector3 velocity;

	public Vector3 Value;
	public Vector3 Target;

	public SmoothVector3(Vector3 value)
	{
		this.Value = value;
		this.Target = value;
	}

	/// <summary>
	/// Moves Value toward Target, taking about smoothTime seconds to arrive; answers Value.
	/// </summary>
	public Vector3 Update(float smoothTime, float deltaTime)
	{
		if (smoothTime <= 0)
		{
			Value = Target;
			velocity = Vector3.zero;
		}
		else
		{
			Value = Vector3.SmoothDamp(Value, Target, ref velocity, smoothTime, Mathf.Infinity, deltaTime);
		}
		return Value;
	}
}
