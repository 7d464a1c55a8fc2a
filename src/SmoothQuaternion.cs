using UnityEngine;

/// <summary>
/// A rotation that eases toward its Target on each Update.
/// </summary>
public class SmoothQuaternion
{
	public Quaternion Value;
	public Quaternion Target;

	public SmoothQuaternion(Quaternion value)
	{
		this.Value = value;
		this.Target = value;
	}

	/// <summary>
	/// Turns Value toward Target, covering most of the way in smoothTime seconds; answers Value.
	/// </summary>
	public Quaternion Update(float smoothTime, float deltaTime)
	{
		if (smoothTime <= 0)
			Value = Target;
		else
			Value = Quaternion.Slerp(Value, Target, 1 - (float)System.Math.Exp(-4 * deltaTime / smoothTime));
		return Value;
	}
}
