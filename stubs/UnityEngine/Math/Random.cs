// Stand-in for Unity's Random: one seeded generator; int Range excludes max, float Range includes it.
namespace UnityEngine {
	public static class Random {
		static int s_Seed = System.Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }

		// 0..1, both ends included.
		public static float value { get { return (float)(s_Rng.Next(0x1000001) / (double)0x1000000); } }

		public static int Range(int min, int max) {
			return min < max ? s_Rng.Next(min, max) : min > max ? s_Rng.Next(max + 1, min + 1) : min;
		}
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// A uniformly distributed rotation (Shoemake's method).
		public static Quaternion rotation {
			get {
				float u1 = (float)s_Rng.NextDouble(), u2 = (float)s_Rng.NextDouble() * 2f * Mathf.PI, u3 = (float)s_Rng.NextDouble() * 2f * Mathf.PI;
				float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
				return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
			}
		}
	}
}
