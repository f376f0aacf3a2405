using UnityEngine;

/// <summary>
/// Receives the AdToApp SDK's callbacks, sent as messages to this object: a rewarded video watched
/// to the end gives the reward UserDataHolder.videoResult names.
/// </summary>
public class AdToAppController : MonoBehaviour
{
	private void OnRewardedVideoCompleted(string message)
	{
		UserDataHolder.GiveAdReward();
	}
}
