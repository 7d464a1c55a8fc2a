// Stand-in for the Unity engine: Random (seedable with InitState, so runs can repeat).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed) { generator = new System.Random(seed); }

		/// <summary>A float in [0, 1].</summary>
		public static float value { get { return (float)generator.NextDouble(); } }

		/// <summary>An int in [min, max); min when max is not above it.</summary>
		public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Vector3 onUnitSphere
		{
			get
			{
				// Uniform on the sphere: z uniform in [-1, 1], angle uniform.
				float z = Range(-1f, 1f);
				float angle = Range(0f, 2f * Mathf.PI);
				float r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
			}
		}
	}
}
