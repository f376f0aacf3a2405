using System;
using UnityEngine;

/// <summary>
/// Opens the windows that end a level and carries out the player's choice: the win window (with
/// the treasure, conch and new-island windows over it), the out-of-moves offer and the lose
/// window. Those views have no classes of their own; their buttons are tk2dUIItems found by
/// object name: win "Next", "Replay", "AnotherMode", "Close"; out of moves "Buy", "AskFriends"
/// (the moves-from-friends window), "Close"; lose "Replay", "Close"; the win window shows the
/// score in a TextMeshController named "Points" and offers "Share", posting the win to the wall
/// while its ShareIndication shows progress and result.
/// </summary>
public class PostLevelWindowHelper : MonoBehaviour, IShareReciever
{
	private const string NEXT_BUTTON = "Next";
	private const string REPLAY_BUTTON = "Replay";
	private const string MODE_BUTTON = "AnotherMode";
	private const string CLOSE_BUTTON = "Close";
	private const string BUY_BUTTON = "Buy";
	private const string ASK_BUTTON = "AskFriends";
	private const string POINTS_TEXT = "Points";
	private const string SHARE_BUTTON = "Share";

	private EndBattleResult _winResult;
	private ShareIndication _share;
	private BaseWindow _endMovesWindow;
	private Action<bool> _onMovesPurchased;

	public void ShowPostWinWindows(EndBattleResult result)
	{
		_winResult = result;
		SoundManager.PlaySound(SoundType.LevelWin);

		WindowsController windows = AppController.GetInstance().WindowsController;
		BaseWindow window = windows.ShowWindow(WindowType.WinLevel);

		SetText(window, POINTS_TEXT, result.levelWinData.Points.ToString());
		WindowStarAnimationController stars = window.GetComponentInChildren<WindowStarAnimationController>();
		if (stars != null)
		{
			// The stars only decorate; the buttons work at once.
			stars.StartAnimation(result.levelWinData.Stars, delegate { });
		}

		tk2dUIItem modeButton = FindButton(window, MODE_BUTTON);
		if (modeButton != null)
		{
			modeButton.gameObject.SetActive(result.NewMode > 0);
		}
		OnClick(window, NEXT_BUTTON, () => OnVictoryWindowResult(VictoryWindowResult.Next));
		OnClick(window, REPLAY_BUTTON, () => OnVictoryWindowResult(VictoryWindowResult.Replay));
		OnClick(window, MODE_BUTTON, () => OnVictoryWindowResult(VictoryWindowResult.AnoterMode));
		OnClick(window, CLOSE_BUTTON, () => OnVictoryWindowResult(VictoryWindowResult.Close));
		_share = window.GetComponent<ShareIndication>();
		_share.Init(this);
		OnClick(window, SHARE_BUTTON, OnShareClick);

		// Stacked over the win window: the last opened shows first, and closing each one shows the
		// one below, down to the win window.
		if (result.IsNewSeason)
		{
			windows.ShowWindow(WindowType.OpenSeason);
		}
		if (result.Conch)
		{
			windows.ShowWindow(WindowType.Seashell);
		}
		if (result.Treasure)
		{
			windows.ShowWindow(WindowType.Treasure);
		}
	}

	/// <summary>
	/// PostWall logs in first if needed; code 10 is success.
	/// </summary>
	private void OnShareClick()
	{
		LevelEndData level = _winResult.levelWinData;
		PostWallData post = new PostWallData();
		post.Message = string.Format(LangManager.GetText(LangElement.LevelWinPostMessagePattern), level.Season * Constants.MAX_LEVEL_IN_SEASON + level.LevelNumber + 1);
		post.Link = Constants.APP_LINK_FB;
		post.PictureUrl = PostWallPictures.GetPictureUrl(LangElement.ShareLevelText);
		_share.StartShare();
		AppController.GetInstance().SocialWorker.PostWall(post, response => _share.OnShareFinished(response.Code == Integration.CODE_SUCCESS));
	}

	/// <summary>
	/// After the success blink the buttons come back (after a failure the indication does that).
	/// </summary>
	public void OnShareEnds()
	{
		_share.Controlls.SetActive(true);
	}

	/// <summary>
	/// Buying 5 moves answers true; so does a watched video (3 moves), offered in the ad window on
	/// top when the player has failed this level often enough. Giving up answers false, and the
	/// lose window follows.
	/// </summary>
	public void ShowPostLooseWindows(Action<bool> onMovesPurchased)
	{
		_onMovesPurchased = onMovesPurchased;

		WindowsController windows = AppController.GetInstance().WindowsController;
		_endMovesWindow = windows.ShowWindow(WindowType.EndMoves);
		OnClick(_endMovesWindow, BUY_BUTTON, OnBuyMovesClick);
		OnClick(_endMovesWindow, ASK_BUTTON, () => AppController.GetInstance().SocialWorker.ShowAppRequestWindow());
		OnClick(_endMovesWindow, CLOSE_BUTTON, OnGiveUpClick);

		if (UserDataHolder.MovesForVideoAvailable())
		{
			UserDataHolder.videoResult = VideoResultAction.FreeMoves;
			UserDataHolder.reward = OnVideoWatched;
			windows.ShowWindow(WindowType.Ad);
		}
	}

	public void ShowPostLoseWindowPermanent()
	{
		ShowLoseWindow(FieldReplayReason.LoseGame);
	}

	private void OnVictoryWindowResult(VictoryWindowResult choice)
	{
		AppController controller = AppController.GetInstance();
		switch (choice)
		{
			case VictoryWindowResult.Next:
				ShowNextLevelStart();
				break;
			case VictoryWindowResult.Replay:
				Replay(FieldReplayReason.FromMap);
				break;
			case VictoryWindowResult.AnoterMode:
				controller.currentLevelVersion = (LevelType)_winResult.NewMode;
				Replay(FieldReplayReason.FromMap);
				break;
			case VictoryWindowResult.Close:
				controller.LoadSceneAsync(AppController.MAP_SCENE_NAME);
				break;
		}
	}

	/// <summary>
	/// The next level's start window opens over the win window; if the player closes it, the level
	/// just won is the current one again. With no playable next level the player goes to the map.
	/// </summary>
	private void ShowNextLevelStart()
	{
		AppController controller = AppController.GetInstance();
		int season = controller.currentSeason;
		int level = controller.currentLevel;
		LevelType version = controller.currentLevelVersion;

		NextLevelData next = UserDataHolder.GetNextLevel(season, level);
		if (version == LevelType.Bonus || next.IsNextSeasonLocked)
		{
			controller.LoadSceneAsync(AppController.MAP_SCENE_NAME);
			return;
		}

		controller.currentSeason = next.NextSeason;
		controller.currentLevel = next.NextLevel;
		controller.currentLevelVersion = LevelType.Normal;
		BaseWindow window = controller.WindowsController.ShowWindow(WindowType.LevelStart);
		window.OnWindowClosed += () =>
		{
			controller.currentSeason = season;
			controller.currentLevel = level;
			controller.currentLevelVersion = version;
		};
	}

	/// <summary>
	/// Without a life left the buy-lives window opens instead.
	/// </summary>
	private void Replay(FieldReplayReason reason)
	{
		AppController controller = AppController.GetInstance();
		if (UserDataHolder.GetLives() <= 0)
		{
			controller.WindowsController.ShowWindow(WindowType.BuyLives);
			return;
		}
		controller.AnalyticsSender.FReplayReason = reason;
		controller.StartBattle();
	}

	/// <summary>
	/// Without enough coins the bank opens over the offer.
	/// </summary>
	private void OnBuyMovesClick()
	{
		if (!UserDataHolder.CheckCoins(Constants.MOVES_PRICE))
		{
			AnalyticsSender.Reason = TransactionReason.Moves;
			AppController.GetInstance().WindowsController.ShowWindow(WindowType.Bank);
			return;
		}

		UserDataHolder.BuyMoves();
		// TaskController gives 3 moves for a FreeMoves video and 5 for anything else.
		if (UserDataHolder.videoResult == VideoResultAction.FreeMoves)
		{
			UserDataHolder.videoResult = VideoResultAction.FreeCoins;
		}
		FinishMovesOffer(true);
	}

	private void OnGiveUpClick()
	{
		FinishMovesOffer(false);
		ShowLoseWindow(FieldReplayReason.MovesEnd);
	}

	private void OnVideoWatched()
	{
		UserDataHolder.ConsumeMovesForVideo();
		FinishMovesOffer(true);
	}

	/// <summary>
	/// Answers once; a video reward that arrives after the offer ended is ignored.
	/// </summary>
	private void FinishMovesOffer(bool purchased)
	{
		if (_onMovesPurchased == null)
		{
			return;
		}
		Action<bool> callback = _onMovesPurchased;
		_onMovesPurchased = null;
		_endMovesWindow.OnWindowClose();
		callback(purchased);
	}

	private void ShowLoseWindow(FieldReplayReason reason)
	{
		SoundManager.PlaySound(SoundType.LevelLoose);
		BaseWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.LooseLevel);
		OnClick(window, REPLAY_BUTTON, () => Replay(reason));
		OnClick(window, CLOSE_BUTTON, () => AppController.GetInstance().LoadSceneAsync(AppController.MAP_SCENE_NAME));
	}

	private static tk2dUIItem FindButton(BaseWindow window, string name)
	{
		foreach (tk2dUIItem item in window.GetComponentsInChildren<tk2dUIItem>(true))
		{
			if (item.name == name)
			{
				return item;
			}
		}
		return null;
	}

	private static void OnClick(BaseWindow window, string name, Action action)
	{
		tk2dUIItem button = FindButton(window, name);
		if (button != null)
		{
			button.OnClickUIItem += delegate { action(); };
		}
	}

	private static void SetText(BaseWindow window, string name, string text)
	{
		foreach (TextMeshController mesh in window.GetComponentsInChildren<TextMeshController>(true))
		{
			if (mesh.name == name)
			{
				mesh.Text = text;
				mesh.Commit();
			}
		}
	}
}
