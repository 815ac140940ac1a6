// Stand-in for UnityEngine.Time (Unity 4 API): frame time, advanced by Engine.frame.
namespace UnityEngine
{
	public sealed class Time
	{
		static float now, delta, real;

		public static float time { get { return now; } }
		public static float deltaTime { get { return delta; } }
		/// <summary>
		/// Sums the dt given to advance, unlike Unity, which reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return real; } }
		public static float timeScale { get; set; } = 1f;

		internal static void advance( float dt )
		{
			real += dt;
			delta = dt * timeScale;
			now += delta;
		}

		internal static void reset()
		{
			now = delta = real = 0f;
			timeScale = 1f;
		}
	}
}
