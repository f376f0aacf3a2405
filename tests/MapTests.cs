/*
 * Drives the map scene through the Play host. Each test builds or edits a saved UserData, opens
 * the map from the menu, and then scripts clicks, drags, frame counts and waits. It then checks
 * the sprites and texts on screen, the open windows, and the values UserDataHolder reports. Won
 * marks first-season levels as played and won, and returns the same object so it can be passed
 * straight to OpenMap. Drag follows each drag with 30 frames so the map settles before assertions
 * read positions.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;
using static Scene;

/// <summary>
/// The map (jobs.md J10, J20): from the menu to a level, the seasons, the lives panel and the
/// buy-lives window, the map tutorial and the dragon. Each test starts a player
/// saved beforehand (past the intro comic) and opens the map from the menu (Play.OpenMap).
/// </summary>
public class MapTests
{
	/// <summary>
	/// Writing LiveTime and Unlimited with this format and parsing them back drops sub-second
	/// precision, so times computed from the parsed string match the values the game reads.
	/// </summary>
	private const string Time = "yyyy.MM.dd HH:mm:ss";

	[Fact]
	public void MapOpensAtTheNextLevelScrollsAndChangesSeasonOnASwipe()
	{
		// Five won levels make level 6 the next one, so the map opens with it at y 384 as the only
		// enabled checkpoint, with the mermaid beside it.
		Play.OpenMap(Won(5, Play.Player()));
		Transform level6 = GameObject.Find("Level6").transform;
		Assert.Equal(384f, level6.position.y, 1);
		Assert.Equal("checkPoint", Sprite("Level6"));
		Assert.Equal("checkPoint_disabled", Sprite("Level7"));
		Assert.Equal(level6.position + UnityEngine.Object.FindObjectOfType<MapGUIController>().MermaidOffset, GameObject.Find("Mermaid").transform.position);
		Assert.Null(GameObject.Find("MailButton"));

		// A 200-pixel upward drag must move level 6 more than 250 units lower, while Level1 still
		// reads 1, so the season has not changed.
		Drag("512 500 512 300");
		Assert.True(level6.position.y < 384f - 250f);
		Assert.Equal("1", Text("Level1/Number"));

		// A 500-pixel right-to-left swipe shows season 2, whose first checkpoint is numbered 13.
		// That season is not opened, so its checkpoint and bonus are locked and clicking them
		// opens no window.
		Drag("800 400 300 400");
		Assert.Equal("13", Text("Level1/Number"));
		Assert.Equal("checkPoint_disabled", Sprite("Level1"));
		Assert.Equal("lock", Sprite("Bonus1/Lock"));
		Play.Run("click Level1", "click Bonus1");
		Assert.Equal(0, AppController.GetInstance().WindowsController.WindowsCount());

		// Season 1 is closed: the one after it cannot be looked at.
		Play.Run("click NextSeasonButton");
		Assert.Equal("13", Text("Level1/Number"));
		// The reverse swipe returns to season 1, where Level1 is enabled again.
		Drag("300 400 800 400");
		Assert.Equal("1", Text("Level1/Number"));
		Assert.Equal("checkPoint", Sprite("Level1"));
	}

	[Fact]
	public void ASwipeThatMovesTheButtonsChangesTheSeasonOnce()
	{
		UserData data = Play.Player();
		// The second season must be opened, or the swipe would not be allowed to show it.
		data.Seasons[1].IsOpened = true;
		Play.OpenMap(data);
		UnityEngine.Object.FindObjectOfType<SwipeController>().moveButons = true;
		// Reading 13 after one swipe means exactly one season change happened with moveButons set.
		Drag("300 400 800 400");
		Assert.Equal("13", Text("Level1/Number"));
	}

	[Fact]
	public void AnOpenedCheckpointStartsItsLevelAndALockedOneDoesNothing()
	{
		Play.OpenMap(Won(5, Play.Player()));
		WindowsController windows = AppController.GetInstance().WindowsController;
		// Level 7 is still locked after five wins, so no window opens.
		Play.Run("click Level7");
		Assert.Equal(0, windows.WindowsCount());

		Play.Run("click Level6");
		Assert.True(windows.HasActiveWindow(WindowType.LevelStart));
		Assert.Equal(string.Format(LangManager.GetText(LangElement.LevelStartWindowHeader), 6), Text("LevelStartTitle"));

		Play.Run("click LevelStartPlayButton", "frames 3");
		Assert.Equal("game", Application.loadedLevelName);
		AppController app = AppController.GetInstance();
		// Level 6 is index 5 in season 0. Starting it takes one life, which leaves four.
		Assert.Equal((0, 5, LevelType.Normal), (app.currentSeason, app.currentLevel, app.currentLevelVersion));
		Assert.Equal(4, UserDataHolder.GetLives());
	}

	/// <summary>
	/// The refill runs on the clock the saved times use (UserDataHolder.CalcualteLives), not on
	/// game time: one period passed before the launch, the next ends a few seconds into the test
	/// and the panel's countdown then brings that life.
	/// </summary>
	[Fact]
	public void LivesPanelCountsDownAndLivesComeBackEveryPeriodUpToFive()
	{
		UserData data = Play.Player();
		data.Lives = 3;
		// Stamped 3596 seconds ago: one 1800-second period has already passed (3 becomes 4), and
		// the next ends 4 seconds after stamping, so the timer shows 00:00 to 00:03.
		data.LiveTime = DateTime.Now.AddSeconds(-(1800 + 1796)).ToString(Time);
		// Stamp plus two periods plus one second of margin is when the second refill is certainly
		// due.
		DateTime due = DateTime.ParseExact(data.LiveTime, Time, null).AddSeconds(2 * 1800 + 1);
		Play.OpenMap(data);
		Assert.Equal("4", Text("LivesPanel/Lives"));
		Assert.Matches("^00:0[0-3]$", Text("LivesPanel/LivesTimer"));
		Assert.NotNull(GameObject.Find("LivesButton"));

		// The refill follows the wall clock, so the test sleeps real time. It skips the sleep when
		// the span is already negative, because Thread.Sleep rejects negative spans.
		TimeSpan left = due - DateTime.Now;
		if (left > TimeSpan.Zero)
		{
			Thread.Sleep(left);
		}
		// These three seconds of game time let the panel's countdown pick up the refill.
		Play.Run("wait 3");
		Assert.Equal("5", Text("LivesPanel/Lives"));
		Assert.Equal("", Text("LivesPanel/LivesTimer"));
		Assert.Null(GameObject.Find("LivesButton"));
		// Another minute must not raise lives past five.
		Play.Run("wait 60");
		Assert.Equal(5, UserDataHolder.GetLives());
	}

	[Fact]
	public void UnlimitedLivesShowTheirDaysLeft()
	{
		UserData data = Play.Player();
		data.Lives = 2;
		data.Unlimited = DateTime.Now.AddHours(-1).ToString(Time);
		Play.OpenMap(data);
		Assert.Equal("5", Text("LivesPanel/Lives"));
		Assert.Equal(LangManager.GetText(LangElement.UnlimLabel), Text("LivesPanel/Unlimited"));
		// The timer shows 3 followed by the second '|'-separated form of UnlimDays, and the hearts
		// are hidden.
		Assert.Equal("3 " + LangManager.GetText(LangElement.UnlimDays).Split('|')[1], Text("LivesPanel/LivesTimer"));
		Assert.Null(GameObject.Find("Hearts"));
	}

	[Fact]
	public void WithNoLivesTheBuyLivesWindowBuysThemWithCoins()
	{
		UserData data = Play.Player();
		data.Lives = 0;
		Play.OpenMap(data);
		// The default player has 250 coins, and lives cost 100.
		Assert.Equal("250", Text("CoinsPanel/Coins"));

		Play.Run("click LivesButton");
		Assert.True(AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.BuyLives));
		Assert.Equal(LangManager.GetText(LangElement.BuyLivesWindowTextChunk1), Text("BuyLivesMessage"));
		Assert.Equal("100", Text("BuyLivesPrice"));

		// The 1.1-second wait lets the window close, leaving 250 - 100 = 150 coins.
		Play.Run("click BuyLivesBuyButton", "wait 1.1");
		Assert.Equal(0, AppController.GetInstance().WindowsController.WindowsCount());
		Assert.Equal("5", Text("LivesPanel/Lives"));
		Assert.Equal("150", Text("CoinsPanel/Coins"));
		// Resetting and reloading reads the saved data back, which shows the purchase was
		// persisted and not just displayed.
		Engine.Reset();
		UserDataHolder.LoadUserData();
		Assert.Equal((5, 150), (UserDataHolder.GetLives(), UserDataHolder.GetCoins()));
	}

	[Fact]
	public void WithTooFewCoinsTheBankOpensAndNoLivesAreGiven()
	{
		UserData data = Play.Player();
		data.Lives = 0;
		// 60 coins is below the price of 100, so the Bank opens and neither lives nor coins
		// change.
		data.Coins = 60;
		Play.OpenMap(data);
		Play.Run("click LivesButton", "click BuyLivesBuyButton");
		Assert.True(AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.Bank));
		Assert.Equal((0, 60), (UserDataHolder.GetLives(), UserDataHolder.GetCoins()));
	}

	[Fact]
	public void ACheckpointWithNoLivesOffersLivesInsteadOfTheLevel()
	{
		UserData data = Play.Player();
		data.Lives = 0;
		Play.OpenMap(data);
		WindowsController windows = AppController.GetInstance().WindowsController;
		Play.Run("click Level1");
		Assert.True(windows.HasActiveWindow(WindowType.BuyLives));
		Assert.False(windows.HasActiveWindow(WindowType.LevelStart));

		// Once lives are bought, the same checkpoint opens LevelStart.
		Play.Run("click BuyLivesBuyButton", "click Level1");
		Assert.True(windows.HasActiveWindow(WindowType.LevelStart));
	}

	[Fact]
	public void FirstVisitShowsTheMapTutorialUntilACheckpointIsPicked()
	{
		// A new player past the first launch has not finished the map tutorial.
		UserData data = new UserData();
		data.ApplicationFirstLaunch = false;
		Play.OpenMap(data);
		Assert.Equal(LangManager.GetText(LangElement.TutorialMap1), Text("TutorialHint/Tip"));
		Transform level1 = GameObject.Find("Level1").transform;
		float y = level1.position.y;
		// While the tutorial hint is shown, dragging does not scroll the map.
		Drag("512 300 512 600");
		Assert.Equal(y, level1.position.y);

		Play.Run("click Level1");
		Assert.Null(GameObject.Find("TutorialHint"));
		Assert.True(UserDataHolder.IsSelectionTutorialComplete());
		Assert.True(AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.LevelStart));
	}

	[Fact]
	public void DragonShowsItsMessageOnceAndAClickHidesIt()
	{
		Play.OpenMap(Play.Player());
		// The bubble is absent at first and appears only after the 1.5-second wait.
		Assert.Null(GameObject.Find("DragonBubble"));
		Play.Run("wait 1.5");
		Assert.Equal(LangManager.GetText(LangElement.ViralQuestDragonMessage), Text("Bubble/Message"));
		Play.Run("click DragonBubble");
		Assert.Null(GameObject.Find("DragonBubble"));
	}

	[Fact]
	public void PastTheLastWonLevelTheNextSeasonOpensForCoinsOrForStars()
	{
		// Twelve wins at 2 stars would give 24 stars, so the loop drops them to 1 each (12 of 24).
		// That hides the stars button and leaves only the 400-coin price.
		UserData data = Won(12, Play.Player());
		for (int i = 0; i < 12; i++)
		{
			data.Seasons[0].Levels[i].Stars = 1;
		}
		data.Coins = 500;
		Play.OpenMap(data);
		WindowsController windows = AppController.GetInstance().WindowsController;
		Play.Run("click NextSeasonButton");
		Assert.True(windows.HasActiveWindow(WindowType.ClosedSeason));
		Assert.Equal(("12/24", "400"), (Text("ClosedSeasonStars"), Text("ClosedSeasonPrice")));
		Assert.Null(Find("ClosedSeasonStarsButton"));

		Play.Run("click ClosedSeasonBuyButton", "wait 1.1");
		Assert.Equal(0, windows.WindowsCount());
		Assert.Equal("13", Text("Level1/Number"));
		Assert.Equal(("checkPoint", "checkPoint_disabled"), (Sprite("Level1"), Sprite("Level2")));
		// 500 - 400 = 100 coins remain, and season 1 is now opened.
		Assert.Equal((true, 100), (UserDataHolder.IsSeasonOpened(1), UserDataHolder.GetCoins()));

		// 24 stars open it for nothing.
		Play.OpenMap(Won(12, Play.Player()));
		Play.Run("click NextSeasonButton", "click ClosedSeasonStarsButton", "wait 1.1");
		Assert.Equal(("13", "checkPoint"), (Text("Level1/Number"), Sprite("Level1")));
		Assert.Equal((true, 250), (UserDataHolder.IsSeasonOpened(1), UserDataHolder.GetCoins()));
	}

	private static UserData Won(int levels, UserData data)
	{
		for (int i = 0; i < levels; i++)
		{
			data.Seasons[0].Levels[i].Win = true;
			data.Seasons[0].Levels[i].Score = 2000;
			data.Seasons[0].Levels[i].Stars = 2;
			data.Seasons[0].Levels[i].PlayCount = 1;
		}
		return data;
	}

	/// <summary>
	/// The host's drag from one screen point to the other, then the map settles.
	/// </summary>
	private static void Drag(string points)
	{
		// The 30 frames let the map's scroll or season change finish before callers read positions
		// or texts.
		Play.Run("drag " + points, "frames 30");
	}
}
