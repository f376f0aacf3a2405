// Stand-in for Unity's UnityEngine.Time: a fixed step per frame (Engine.FrameTime).
namespace UnityEngine
{
	public static class Time
	{
		// The real clock is the game clock plus this, so it is above zero from the start and runs repeat.
		internal const float RealtimeOffset = 0.25f;

		internal static float gameTime;
		internal static float frameDelta;
		internal static int frames;

		public static float time
		{
			get { return gameTime; }
		}

		public static float deltaTime
		{
			get { return frameDelta; }
		}

		public static float realtimeSinceStartup
		{
			get { return gameTime + RealtimeOffset; }
		}
	}
}
