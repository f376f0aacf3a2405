// Stand-in for Unity's UnityEngine.Screen and UnityEngine.SleepTimeout: a fixed 1024x768 screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
