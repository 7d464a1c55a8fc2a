using UnityEngine;

/// <summary>
/// A value that eases toward its Target on each Update. The target is held between min and max;
/// a wrapping value (an angle in radians with no bounds) is kept within one turn of zero, its
/// target moved with it.
/// </summary>
public class SmoothFloat
{
	private readonly float min;
	private readonly float max;
	private readonly bool wrap;
	private float target;
	private float velocity;

	public float Value;

	public SmoothFloat(float value) : this(value, float.NegativeInfinity, float.PositiveInfinity, false)
	{
	}

	public SmoothFloat(float value, float min, float max, bool wrap)
	{
		this.min = min;
		this.max = max;
		this.wrap = wrap;
		this.Value = value;
		this.target = value;
	}

	public float Target
	{
		get { return target; }
		set { target = Mathf.Clamp(value, min, max); }
	}

	/// <summary>
	/// Moves Value toward Target, taking about smoothTime seconds to arrive; answers Value.
	/// </summary>
	public float Update(float smoothTime, float deltaTime)
	{
		if (smoothTime <= 0)
		{
			Value = target;
			velocity = 0;
		}
		else
		{
			Value = Mathf.SmoothDamp(Value, target, ref velocity, smoothTime, Mathf.Infinity, deltaTime);
		}
		if (wrap)
		{
			float turns = Mathf.Floor((Value + Mathf.PI) / (2 * Mathf.PI));
			Value -= turns * 2 * Mathf.PI;
			target -= turns * 2 * Mathf.PI;
		}
		return Value;
	}
}
