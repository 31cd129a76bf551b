// Stands in for part of the Unity engine: UnityEngine.Random, backed by System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		// A float in [0, 1].
		public static float value { get { return (float)rng.NextDouble(); } }

		// max excluded; an empty range gives min.
		public static int Range(int min, int max)
		{
			return max > min ? rng.Next(min, max) : min;
		}
	}
}
