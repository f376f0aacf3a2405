using UnityEngine;

/// <summary>
/// The map scene's controller. It shows one season at a time on the same checkpoints: PlayButtons
/// are the season's levels (index = level), BonusButtons its bonus levels (index = bonus level);
/// each checkpoint's object carries the tk2dUIItem that is clicked. It lays them out from the
/// player's progress, scrolls the map to the checkpoint in play, puts the mermaid on the next
/// level to play, changes season on a swipe or the arrow buttons (offering to open a closed season
/// past the last won level), and opens the level start window for a clicked level checkpoint (the
/// buy-lives window when no life is left; there is no bonus level to play, so a bonus checkpoint
/// only shows its conches) and the mail window for the mail button. A player signed in before is
/// synced with the game server when the map opens.
/// </summary>
public class MapGUIController : MonoBehaviour
{
	/// <summary>
	/// Set by the menu: the map then opens on the player's next level instead of the last played
	/// season and the saved scroll position.
	/// </summary>
	public static bool FromStart;

	/// <summary>
	/// Level enumeration the mermaid stood on at the last visit, so she can swim from there to a
	/// newly opened level.
	/// </summary>
	private static int _mermaidLevel = -1;

	public Transform WindowPoint;
	public MapScrollController MapScrollController;
	public PlayButtonController[] PlayButtons;
	public PlayButtonController[] BonusButtons;
	public MermaidIndicator Mermaid;
	public Vector3 MermaidOffset;
	public MapTutorialsController MapTutorialsController;
	public MapDragonButton MapDragonButton;
	public MapMailButton MapMailButton;
	public tk2dUIItem PrevSeasonButton;
	public tk2dUIItem NextSeasonButton;

	private int _season;
	private OpenedLevelData _openedLevel;

	private void Start()
	{
		AppController.GetInstance().WindowsController.SetWindowPoint(WindowPoint.position);

		_openedLevel = UserDataHolder.GetOpenedLevel();

		if (FromStart || UserDataHolder.LastPlayedSeason < 0)
		{
			_season = _openedLevel.OpenedSeason;
			if (FromStart)
			{
				UserDataHolder.PreviousMapPosition = Vector3.zero;
			}
		}
		else
		{
			_season = UserDataHolder.LastPlayedSeason;
		}
		FromStart = false;

		ShowSeason();

		MapTutorialsController.Init();
		MapDragonButton.Init();
		MapMailButton.RefreshState();
		AppController.GetInstance().ActionsController.ShowMapAction();

		// A player signed in before sends the progress made since and gets the server's back.
		SocialWorker socialWorker = AppController.GetInstance().SocialWorker;
		if (socialWorker.WasLoginedBefore())
		{
			socialWorker.StartSync();
		}
	}

	private void OnEnable()
	{
		MapMailButton.OnButtonPressed += OnMailButtonPressed;
		AppController.GetInstance().SocialWorker.OnServerSyncFinished += OnServerSyncFinished;
		PrevSeasonButton.OnClickUIItem += DecreaseSeason;
		NextSeasonButton.OnClickUIItem += IncreaseSeason;
		for (int i = 0; i < PlayButtons.Length; i++)
		{
			PlayButtons[i].GetComponent<tk2dUIItem>().OnClickUIItem += OnCheckpointClick;
		}
	}

	private void OnDisable()
	{
		MapMailButton.OnButtonPressed -= OnMailButtonPressed;
		AppController.GetInstance().SocialWorker.OnServerSyncFinished -= OnServerSyncFinished;
		PrevSeasonButton.OnClickUIItem -= DecreaseSeason;
		NextSeasonButton.OnClickUIItem -= IncreaseSeason;
		for (int i = 0; i < PlayButtons.Length; i++)
		{
			PlayButtons[i].GetComponent<tk2dUIItem>().OnClickUIItem -= OnCheckpointClick;
		}
	}

	/// <summary>
	/// The next season can be looked at once the current one is opened; it shows locked until it
	/// is opened itself.
	/// </summary>
	public void IncreaseSeason(tk2dUIItem item)
	{
		if (IsMapCovered())
		{
			return;
		}
		if (_season + 1 < Constants.MAX_SEASON_COUNT && UserDataHolder.IsSeasonOpened(_season))
		{
			_season++;
			OnSeasonChanged();
			// Past the last won level the next season is opened here, for stars or coins.
			if (!UserDataHolder.IsSeasonOpened(_season) && UserDataHolder.IsLevelPassed(_season - 1, Constants.MAX_LEVEL_IN_SEASON - 1, LevelType.Normal))
			{
				GoodiesClosedSeasonWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.ClosedSeason) as GoodiesClosedSeasonWindow;
				window.Init(_season);
				window.OnWindowClosed += ShowProgress;
			}
		}
	}

	/// <summary>
	/// The checkpoints show the player's progress as it is now: a season just opened shows its
	/// first level in play, a sync the progress merged with the server's.
	/// </summary>
	private void ShowProgress()
	{
		_openedLevel = UserDataHolder.GetOpenedLevel();
		ShowSeason();
	}

	public void DecreaseSeason(tk2dUIItem item)
	{
		if (IsMapCovered())
		{
			return;
		}
		if (_season > 0)
		{
			_season--;
			OnSeasonChanged();
		}
	}

	private void OnSeasonChanged()
	{
		// Another season opens on its own checkpoint in play, not on the scroll of the last one.
		UserDataHolder.PreviousMapPosition = Vector3.zero;
		ShowSeason();
	}

	private void ShowSeason()
	{
		for (int i = 0; i < PlayButtons.Length; i++)
		{
			PlayButtons[i].SetLevelNumber(_season, i);
			PlayButtons[i].SetLevelActive(_openedLevel.OpenedSeason, _openedLevel.OpenedLevel);
		}

		// Bonus levels open on the conches collected in all seasons: 20 for the first, 40 for the
		// second, and so on; a closed season's stay locked.
		int conches = 0;
		if (UserDataHolder.IsSeasonOpened(_season))
		{
			for (int i = 0; i < _openedLevel.Conches.Length; i++)
			{
				conches += _openedLevel.Conches[i];
			}
		}
		for (int i = 0; i < BonusButtons.Length; i++)
		{
			BonusButtons[i].SetBonusLevelNumber(_season, i);
			BonusButtons[i].SetBonusLevelActive(conches);
		}

		PlaceMap();
		PlaceMermaid();
	}

	/// <summary>
	/// The checkpoint in play is the last open level of the shown season, or its first one when
	/// none is open.
	/// </summary>
	private void PlaceMap()
	{
		PlayButtonController focus = PlayButtons[0];
		for (int i = 0; i < PlayButtons.Length; i++)
		{
			if (PlayButtons[i].GetActiveState())
			{
				focus = PlayButtons[i];
			}
		}

		Vector3 positionOnMap = focus.transform.position - MapScrollController.MainTransform.position;
		MapScrollController.ChangePrevPostition(positionOnMap);
		MapScrollController.GoToDefaultPosition();
	}

	private void PlaceMermaid()
	{
		if (_openedLevel.OpenedSeason != _season || _openedLevel.OpenedLevel >= PlayButtons.Length)
		{
			Mermaid.gameObject.SetActive(false);
			return;
		}
		Mermaid.gameObject.SetActive(true);

		int openedLevel = _openedLevel.OpenedSeason * Constants.MAX_LEVEL_IN_SEASON + _openedLevel.OpenedLevel;
		int fromLevel = _mermaidLevel - _season * Constants.MAX_LEVEL_IN_SEASON;
		Vector3 target = GetMermaidPosition(PlayButtons[_openedLevel.OpenedLevel]);

		if (_mermaidLevel >= 0 && _mermaidLevel < openedLevel && fromLevel >= 0)
		{
			Mermaid.transform.localPosition = GetMermaidPosition(PlayButtons[fromLevel]);
			Mermaid.StartMove(target, null);
		}
		else
		{
			Mermaid.transform.localPosition = target;
		}
		_mermaidLevel = openedLevel;
	}

	/// <summary>
	/// The mermaid moves in her parent's space: her place beside a checkpoint is found from the
	/// world offset between the two.
	/// </summary>
	private Vector3 GetMermaidPosition(PlayButtonController button)
	{
		return Mermaid.transform.localPosition + (button.transform.position - Mermaid.transform.position) + MermaidOffset;
	}

	private void OnCheckpointClick(tk2dUIItem item)
	{
		if (IsMapCovered())
		{
			return;
		}

		PlayButtonController button = item.GetComponent<PlayButtonController>();
		if (!button.GetActiveState())
		{
			return;
		}

		AppController appController = AppController.GetInstance();
		appController.currentSeason = button.GetSeasonNumber();
		appController.currentLevel = button.GetLevelNumber();
		appController.currentLevelVersion = LevelType.Normal;

		MapTutorialsController.OnCheckpointSelected();
		// StartBattle takes no life from an empty stock: with none left, lives are bought first.
		if (UserDataHolder.GetLives() <= 0)
		{
			GoodiesBuyLivesWindow window = appController.WindowsController.ShowWindow(WindowType.BuyLives) as GoodiesBuyLivesWindow;
			window.Init(false, BuyLivesReason.NoLives);
			return;
		}
		appController.WindowsController.ShowWindow(WindowType.LevelStart);
	}

	private void OnServerSyncFinished(bool success)
	{
		if (success)
		{
			ShowProgress();
		}
	}

	/// <summary>
	/// The mail window; the button shows again what is left when it closes.
	/// </summary>
	private void OnMailButtonPressed()
	{
		if (IsMapCovered())
		{
			return;
		}
		BaseWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Mail);
		window.OnWindowClosed += MapMailButton.RefreshState;
	}

	/// <summary>
	/// An open window lies over the map and takes its clicks.
	/// </summary>
	private bool IsMapCovered()
	{
		return AppController.GetInstance().WindowsController.WindowsCount() > 0;
	}
}
