/// <summary>
/// Easing curves after Penner: t time, c change, b start value, d duration (the change comes
/// before the start value, so (t, 1, 0, 1) eases from 0 to 1 over a normalized time).
/// </summary>
public static class GUI3DTransitionUtils
{
	public static float EaseOutBack(float t, float c, float b, float d, float s)
	{
		t = t / d - 1f;
		return c * (t * t * ((s + 1f) * t + s) + 1f) + b;
	}

	public static float CubicEaseOut(float t, float c, float b, float d)
	{
		t = t / d - 1f;
		return c * (t * t * t + 1f) + b;
	}

	public static float CubicEaseIn(float t, float c, float b, float d)
	{
		t /= d;
		return c * t * t * t + b;
	}
}
