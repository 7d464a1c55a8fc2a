// Stand-in for Unity's Mathf: float maths helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		internal const float Rad2Deg = 180f / PI;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		internal static float Acos(float f) { return (float)Math.Acos(f); }
		internal static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int v) { return Math.Abs(v); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static int Max(params int[] values)
		{
			if (values.Length == 0)
				return 0;
			int m = values[0];
			for (int i = 1; i < values.Length; i++)
				if (values[i] > m)
					m = values[i];
			return m;
		}
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		/// <summary>t wrapped into [0, length).</summary>
		public static float Repeat(float t, float length)
		{
			float r = t % length;
			return r < 0f ? r + length : r;
		}

		/// <summary>
		/// Moves current toward target like a critically damped spring that takes about smoothTime
		/// to arrive: the spring's exact motion over deltaTime, no faster than maxSpeed.
		/// </summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			// With rate k = 2 / smoothTime, the distance d still to go follows
			// d(t) = (d0 + (v0 + k d0) t) e^(-k t).
			float k = 2f / smoothTime;
			float d0 = current - target;
			float drift = currentVelocity + k * d0;
			float fade = (float)Math.Exp(-k * deltaTime);
			float next = target + (d0 + drift * deltaTime) * fade;
			currentVelocity = (currentVelocity - k * drift * deltaTime) * fade;
			// Unity's SmoothDamp instead clamps the remaining distance to maxSpeed times
			// smoothTime, not the step to maxSpeed times deltaTime, approximates the exponential
			// with a polynomial and stops overshoot past target, so its results differ.
			float reach = maxSpeed * deltaTime;
			if (Abs(next - current) > reach)
			{
				next = current + (next > current ? reach : -reach);
				currentVelocity = next > current ? maxSpeed : -maxSpeed;
			}
			return next;
		}
	}
}
