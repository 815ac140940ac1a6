// Stand-in for UnityEngine.Screen (Unity 4 API): a 960x640 landscape screen at 160 dpi.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static float dpi { get { return 160f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
