// Stand-in for the Adjust SDK (Adjust, com.adjust.sdk.AdjustUtil): logs the launch; nothing is sent.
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
	public static void appDidLaunch(string appToken, com.adjust.sdk.AdjustUtil.AdjustEnvironment environment, com.adjust.sdk.AdjustUtil.LogLevel logLevel, bool eventBuffering)
	{
		Debug.Log("Adjust: appDidLaunch " + appToken + " (" + environment + ", " + logLevel + ")");
	}
}
