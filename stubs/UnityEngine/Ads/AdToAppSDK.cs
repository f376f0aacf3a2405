// Stand-in for the AdToApp ad SDK: a rewarded video is always there; a shown one plays to its end and the SDK says so a few frames later as a message to the receiver object.
using UnityEngine;

namespace AdToApp
{
	public static class AdToAppSDK
	{
		private const int VideoFrames = 5;
		private static string receiver;

		// The SDK's callbacks go as messages to the scene object so named.
		public static void Start(string receiverObjectName)
		{
			receiver = receiverObjectName;
		}

		// Sessions only feed the SDK's own statistics.
		public static void SessionStarted()
		{
		}

		public static bool IsRewardedVideoAvailable()
		{
			return receiver != null;
		}

		public static void ShowRewardedVideo()
		{
			string target = receiver;
			PluginDispatcher.Later("AdToAppService", VideoFrames, () =>
			{
				GameObject go = GameObject.Find(target);
				if (go != null)
				{
					go.SendMessage("OnRewardedVideoCompleted", "rewarded_video");
				}
			});
		}
	}
}
