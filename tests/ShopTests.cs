/*
 * Tests the bank's coin packages, the map's special offer, rewarded videos for moves and lives,
 * and the reminder notifications. Each test saves a player past the tutorials, restarts the game
 * with Play.OpenMap, and reads texts through the static Scene helpers. Store.PayNextPurchases
 * decides whether purchases succeed. Dispose resets it after every test so a paid test does not
 * carry over into the next. A fresh Player() starts with 250 coins, which several assertions
 * depend on.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Billing;
using Notifications;
using UnityEngine;
using Xunit;
using static Scene;

/// <summary>
/// The shop (jobs.md J21, J23, J24, J38): the bank over the store stand-in, the map's special offer,
/// rewarded videos for moves and for a life, and the reminders. Each test starts a player saved
/// beforehand (past the intro comic and tutorials) in a new process and opens the map from the menu.
/// </summary>
public class ShopTests : IDisposable
{
	/// <summary>
	/// This is the layout of the date strings written into UserData fields such as
	/// SpecialActionTime and Unlimited.
	/// </summary>
	private const string Time = "yyyy.MM.dd HH:mm:ss";

	/// <summary>
	/// The store answers unpaid again.
	/// </summary>
	public void Dispose()
	{
		// xUnit calls Dispose after each test. Without this, the static flag would stay set for
		// the tests that follow.
		Store.PayNextPurchases = false;
	}

	[Fact]
	public void TheBankShowsPricesAndAnUnpaidPurchaseSaysSoAndGivesNoCoins()
	{
		Play.OpenMap(Play.Player());
		Play.Run("click CoinsButton", "frames 5");
		Assert.Equal("Coins: 250", Text("BankUserCoins"));
		Assert.Equal(new[] { "$0.99", "$2.99", "$9.99", "$19.99" }, Enumerable.Range(1, 4).Select(i => Text("BankPackage" + i + "/Price")));
		Assert.Equal(new[] { "200", "500", "2500", "5000" }, Enumerable.Range(1, 4).Select(i => Text("BankPackage" + i + "/Coins")));

		// An unpaid purchase shows the failure message and leaves the balance unchanged, both in
		// the data and on the panel.
		Play.Run("click BankPackage1", "frames 5");
		Assert.Equal(LangManager.GetText(LangElement.PurchaseFailedMessage), Text("Message"));
		Assert.Equal(250, UserDataHolder.GetCoins());
		Assert.Equal("250", Text("CoinsPanel/Coins"));
	}

	[Fact]
	public void APaidPackageCreditsItsCoinsAndTheCoinsPanelShowsThem()
	{
		Play.OpenMap(Play.Player());
		Store.PayNextPurchases = true;
		Play.Run("click CoinsButton", "click BankPackage2", "frames 5");
		Assert.Equal(LangManager.GetText(LangElement.PurchaseSuccessMessage), Text("Message"));
		Assert.Equal("950", Text("CoinsPanel/Coins"));
		// Resetting the engine and reloading shows the 950 coins (250 plus 700) were written to
		// PlayerPrefs, not only held in memory.
		Engine.Reset();
		UserDataHolder.LoadUserData();
		Assert.Equal(950, UserDataHolder.GetCoins());
	}

	[Fact]
	public void ClosingTheBankWithoutBuyingOffersCoinsFromFriendsOnceADay()
	{
		Play.OpenMap(Play.Player());
		WindowsController windows = AppController.GetInstance().WindowsController;
		Play.Run("click CoinsButton", "click BankCloseButton");
		Assert.True(windows.HasActiveWindow(WindowType.CoinsFromFriends));

		// A second close on the same day opens nothing, so no windows remain.
		Play.Run("click CoinsCloseButton", "click CoinsButton", "click BankCloseButton");
		Assert.Equal(0, windows.WindowsCount());
	}

	[Fact]
	public void AfterThreeDaysTheMapOffersTheFirstSpecialOfferAndItBuysThroughTheStore()
	{
		UserData data = Play.Player();
		// The last offer time is set four days back, past the three-day gap.
		data.SpecialActionTime = DateTime.Now.AddDays(-4).ToString(Time);
		Play.OpenMap(data);
		Assert.True(AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.Action));
		Assert.Equal("200 coins", Text("TwoPanelEN/Buy"));
		Assert.Equal("for $0.99", Text("TwoPanelEN/For"));
		Assert.Equal("500", Text("PrizeCoins"));

		Store.PayNextPurchases = true;
		Play.Run("click ActionBuyButton", "frames 5");
		// The paid offer adds ACTION_1_COINS to the starting 250.
		Assert.Equal(250 + Constants.ACTION_1_COINS, UserDataHolder.GetCoins());

		// Shown once a day: the next start has none.
		Play.OpenMap(null);
		Assert.False(AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.Action));
	}

	[Fact]
	public void OutOfMovesAfterFiveTriesAVideoGivesThreeMovesAndDecliningItGivesNothing()
	{
		UserData data = Play.Player();
		data.Unlimited = DateTime.Now.ToString(Time);
		Play.OpenMap(data);
		// Five level starts that are left early come before the attempt that offers the video.
		for (int i = 0; i < 5; i++)
		{
			StartLevel1();
			Play.Run("click ExitButton", "click LevelExitLeaveButton", "frames 3");
		}
		StartLevel1();
		WindowsController windows = AppController.GetInstance().WindowsController;

		RunOutOfMoves();
		Assert.True(windows.HasActiveWindow(WindowType.EndMoves));
		Assert.Equal("Dragon_with_moves", Sprite("AdDragon"));
		// Closing the ad leaves the out-of-moves window open, with zero moves and no coins spent.
		Play.Run("click AdCloseButton", "frames 10");
		Assert.True(windows.HasActiveWindow(WindowType.EndMoves));
		Assert.Equal(0, UnityEngine.Object.FindObjectOfType<TaskController>().GetCurrentMoves());
		Assert.Equal(250, UserDataHolder.GetCoins());

		// The next try offers the video again.
		Play.Run("click Close", "click Replay", "frames 3");
		RunOutOfMoves();
		Play.Run("click AdWatchButton", "frames 10");
		Assert.Equal(3, UnityEngine.Object.FindObjectOfType<TaskController>().GetCurrentMoves());
		Assert.False(windows.HasActiveWindow(WindowType.EndMoves));
		Assert.True(windows.HasActiveWindow(WindowType.Reward));
	}

	[Fact]
	public void AVideoGivesALifeOnceADay()
	{
		UserData data = Play.Player();
		data.Lives = 0;
		Play.OpenMap(data);
		// With zero lives, clicking a level opens the buy-lives window. Watching the video adds
		// one life without spending coins.
		Play.Run("click Level1", "click BuyLivesWatchButton", "frames 10");
		Assert.Equal(1, UserDataHolder.GetLives());
		Assert.Equal(250, UserDataHolder.GetCoins());

		Play.Run("click LivesButton");
		Assert.True(AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.BuyLives));
		// On the same day, the watch button stays hidden.
		Assert.False(Find("BuyLivesWatchButton", true).activeInHierarchy);
	}

	[Fact]
	public void PausingSchedulesTheRemindersAndResumingCancelsThem()
	{
		UserData data = Play.Player();
		data.Lives = 4;
		Play.OpenMap(data);
		Play.Run("pause", "frames 10");
		// Each reminder's delay must fall between just under its day count and 1.6 days over it.
		// For example, the third must be between 4.99 and 6.6 days.
		int[] days = { 1, 2, 5, 7, 10, 14, 17, 21 };
		Assert.Equal(days.Length, DeviceNotifications.Scheduled.Count);
		for (int i = 0; i < days.Length; i++)
		{
			ScheduledNotification reminder = DeviceNotifications.Scheduled[i];
			Assert.InRange(reminder.DelaySeconds / 86400.0, days[i] - 0.01, days[i] + 1.6);
			Assert.Equal("Goodies", reminder.Title);
		}
		// The first reminder is about lives, because lives are at 4. The rest each use one of
		// three texts.
		Assert.Equal(LangManager.GetText(LangElement.LocalNotificationLives), DeviceNotifications.Scheduled[0].Text);
		string[] texts = { LangManager.GetText(LangElement.LocalNotificationDay), LangManager.GetText(LangElement.LocalNotificationFriendsAreCalling), LangManager.GetText(LangElement.LocalNotificationFriendsAheadOfYou) };
		Assert.All(DeviceNotifications.Scheduled.Skip(1), n => Assert.Contains(n.Text, texts));

		Play.Run("resume");
		Assert.Empty(DeviceNotifications.Scheduled);

		// Frames stop while the app is paused: every reminder is scheduled at once, none after resuming.
		Play.Run("pause");
		// With no frames running during the pause, all reminders are scheduled by the pause
		// itself.
		Assert.Equal(days.Length, DeviceNotifications.Scheduled.Count);
		Play.Run("resume", "frames 10");
		Assert.Empty(DeviceNotifications.Scheduled);
	}

	[Fact]
	public void TheAdWindowCallsItsCallerBackOnWatchOrClose()
	{
		Play.OpenMap(Play.Player());
		int called = 0;
		foreach (string button in new[] { "AdCloseButton", "AdWatchButton" })
		{
			// ShowWindow returns the window, which is cast so Init can register the callback. Each
			// button should fire it once, for a total of 2.
			GoodiesAdWindow ad = (GoodiesAdWindow)AppController.GetInstance().WindowsController.ShowWindow(WindowType.Ad);
			ad.Init(() => called++);
			Play.Run("click " + button, "frames 10");
		}
		Assert.Equal(2, called);
	}

	private static void StartLevel1()
	{
		Play.Run("click Level1", "click LevelStartPlayButton", "frames 3");
		Assert.Equal("game", Application.loadedLevelName);
	}

	/// <summary>
	/// The last move left is made: the swap the level's hint found.
	/// </summary>
	private static void RunOutOfMoves()
	{
		// Ten frames let the board settle and the hint be found before it is read.
		Play.Run("frames 10");
		TaskController task = UnityEngine.Object.FindObjectOfType<TaskController>();
		// Setting the private step count to 1 leaves exactly one move.
		typeof(TaskController).GetField("_steps", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(task, 1);
		FieldController field = UnityEngine.Object.FindObjectOfType<FieldController>();
		IList hint = (IList)typeof(FieldController).GetField("_hintingItems", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(field);
		// The hint list is copied before tapping, because the taps can change it.
		foreach (BaseItem item in hint.Cast<BaseItem>().ToArray())
		{
			Play.Run("tap " + item.Coords.I + " " + item.Coords.J);
		}
		// Five seconds let the swap and its cascades finish, so the out-of-moves state is reached.
		Play.Run("wait 5");
	}
}
