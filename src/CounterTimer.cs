using UnityEngine;

/// <summary>
/// Counts time up to a duration: Update adds the frame's time, Finished once the duration is
/// reached. A timer is true where it is tested as a bool when it exists.
/// </summary>
public class CounterTimer
{
	private readonly float duration;
	private float currentTime;

	public CounterTimer(float duration)
	{
		this.duration = duration;
	}

	public float CurrentTime
	{
		get { return currentTime; }
	}

	public bool Finished
	{
		get { return currentTime >= duration; }
	}

	/// <summary>
	/// 0 at the start, 1 when finished (1 at once for a duration of zero).
	/// </summary>
	public float NormalizedTime
	{
		get
		{
			if (duration <= 0)
				return 1;
			return Mathf.Clamp01(currentTime / duration);
		}
	}

	public void Update(float deltaTime)
	{
		currentTime += deltaTime;
	}

	public void Reset()
	{
		currentTime = 0;
	}

	public static implicit operator bool(CounterTimer timer)
	{
		return timer != null;
	}
}
