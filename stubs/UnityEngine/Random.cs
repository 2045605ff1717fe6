// Part of the Unity engine stand-in: UnityEngine.Random over System.Random.
namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random();

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value { get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); } }

		/// <summary>Int overload: the maximum is excluded (min itself when max is not above min).</summary>
		public static int Range(int _min, int _max) { return _max > _min ? rng.Next(_min, _max) : _min; }
		/// <summary>Float overload: both ends included.</summary>
		public static float Range(float _min, float _max) { return _min + (_max - _min) * value; }
	}
}
