// Stand-in for the Unity 4 engine (UnityEngine): Random.
namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// A fixed seed of 0 gives the same sequence on every run, unlike Unity, which seeds
		/// differently.
		/// </summary>
		private static System.Random s_Rng = new System.Random(0);

		public static float value { get { return (float)(s_Rng.Next(0x1000001) / (double)0x1000000); } }

		public static float Range(float min, float max) { return min + value * (max - min); }

		public static int Range(int min, int max)
		{
			if (min < max) return min + s_Rng.Next(max - min);
			if (min > max) return min - s_Rng.Next(min - max);
			return min;
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float a = Range(0f, 2f * Mathf.PI);
				float r = Mathf.Sqrt(1f - z * z);
				return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z);
			}
		}
	}
}
