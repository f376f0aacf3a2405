using AdToApp;

/// <summary>
/// Rewarded video ads over the AdToApp SDK. The SDK reports a finished video to AdToAppController,
/// which gives the reward; with no video to show, ShowAd says so.
/// </summary>
public static class AdHelper
{
	/// <summary>
	/// Starts the SDK with the AdToAppController object as the receiver of its callbacks.
	/// </summary>
	public static void Init()
	{
		AdToAppSDK.Start(AppController.GetInstance().adToAppController.gameObject.name);
	}

	public static void ReportSessionStarted()
	{
		AdToAppSDK.SessionStarted();
	}

	public static void ShowAd()
	{
		if (AdToAppSDK.IsRewardedVideoAvailable())
		{
			AdToAppSDK.ShowRewardedVideo();
		}
		else
		{
			ShowNoVideoMessage();
		}
	}

	private static void ShowNoVideoMessage()
	{
		GoodiesInfoWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as GoodiesInfoWindow;
		window.Init(LangElement.NoVideoHeader, LangElement.NoVideoMessage, null);
	}
}
