// Stand-in for the Adjust SDK (Adjust, com.adjust.sdk.AdjustUtil): records the launch and logs it; nothing is sent.
using UnityEngine;

namespace com.adjust.sdk
{
	public static class AdjustUtil
	{
		public enum AdjustEnvironment
		{
			Sandbox,
			Production
		}

		public enum LogLevel
		{
			Verbose,
			Debug,
			Info,
			Warn,
			Error,
			Assert
		}
	}
}

public class Adjust
{
	public static bool Launched { get; private set; }
	public static string AppToken { get; private set; }
	public static com.adjust.sdk.AdjustUtil.AdjustEnvironment Environment { get; private set; }

	public static void appDidLaunch(string appToken, com.adjust.sdk.AdjustUtil.AdjustEnvironment environment, com.adjust.sdk.AdjustUtil.LogLevel logLevel, bool eventBuffering)
	{
		Launched = true;
		AppToken = appToken;
		Environment = environment;
		Debug.Log("Adjust: appDidLaunch (" + environment + ")");
	}
}
