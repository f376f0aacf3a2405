using UnityEngine;

/// <summary>
/// Receives the AdToApp SDK's callbacks, sent as messages to this object: a rewarded video watched
/// to the end gives the reward UserDataHolder.videoResult names; a life for a video uses up the
/// day's one.
/// </summary>
public class AdToAppController : MonoBehaviour
{
	private void OnRewardedVideoCompleted(string message)
	{
		if (UserDataHolder.videoResult == VideoResultAction.FreeLifes)
		{
			UserDataHolder.ConsumeEveryDayLivesForVideoGift();
		}
		UserDataHolder.GiveAdReward();
	}
}
