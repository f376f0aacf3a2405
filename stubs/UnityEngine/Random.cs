// Stand-in for Unity's UnityEngine.Random: a seedable generator (default seed from GAME_SEED, else 1).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static System.Random rng = new System.Random(DefaultSeed());

		private static int DefaultSeed()
		{
			int seed;
			string env = Environment.GetEnvironmentVariable("GAME_SEED");
			return !string.IsNullOrEmpty(env) && int.TryParse(env, out seed) ? seed : 1;
		}

		internal static void ResetSeed()
		{
			rng = new System.Random(DefaultSeed());
		}

		// Between 0 and 1, both included.
		public static float value
		{
			get { return (float)(rng.Next(0, 16777217) / 16777216.0); }
		}

		// The maximum is excluded (unless max <= min, which gives min).
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return rng.Next(min, max);
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
