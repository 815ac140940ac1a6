// Stand-in for UnityEngine.Time (Unity 4 API): frame time, advanced by Engine.frame.
namespace UnityEngine
{
	public sealed class Time
	{
		static float now, delta, real;
		static int frames;

		public static float time { get { return now; } }
		public static float deltaTime { get { return delta; } }
		public static float realtimeSinceStartup { get { return real; } }
		public static int frameCount { get { return frames; } }
		public static float timeScale { get; set; } = 1f;

		internal static void advance( float dt )
		{
			frames++;
			real += dt;
			delta = dt * timeScale;
			now += delta;
		}

		internal static void reset()
		{
			now = delta = real = 0f;
			frames = 0;
			timeScale = 1f;
		}
	}
}
