/*
 * Acts as the persistent app hub: Start stores the single instance, keeps its object across scene
 * loads, loads options and language, then starts the Loading coroutine. One frame later that
 * coroutine builds the level loader, initializes social, user and viral data and opens the menu
 * scene. Level queries forward to that loader, so they work only after Loading has run. Scene
 * changes go through LoadSceneAsync, which shows the loading indicator; OnLevelWasLoaded hides it
 * again before switching the background music. Pause and resume go to analytics and, on resume, to
 * data refreshes and OnApplicationUnpause listeners.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AppController : MonoBehaviour
{
    public const string MAP_SCENE_NAME = "map";
    public const string GAME_SCENE_NAME = "game";
    public const string MENU_SCENE_NAME = "menu";
    public const string FISH_SCENE_NAME = "seafriends";

    private LevelLoader _levelLoader;
    /// <summary>
    /// Set only in Start, so GetInstance returns null, and GetAnalyticsSender throws, before this
    /// component has started.
    /// </summary>
    private static AppController _instance;


    public int currentLevel;
    public int currentSeason;
    public LevelType currentLevelVersion;

    public WindowsController WindowsController;
    public SocialWorker SocialWorker;
    public PaymentController PaymentController;

    /// <summary>
    /// Invoked with no arguments each time the app resumes outside the preloader scene, after user
    /// and viral data have been refreshed.
    /// </summary>
    public System.Action OnApplicationUnpause;
    public AvatarLoader AvatarLoader;
    public LoaderController LoadingIndicator;
    public AudioSource TitleMusic;
    public AudioSource GameMusic;
    public AnalyticsSender AnalyticsSender;
    public ActionsController ActionsController;
	public AdToAppController adToAppController;

    #region SCENE_HANDLEING

    void Start()
    {
        // The instance is stored before any other step, so code reached from the calls below can
        // already get it through GetInstance.
        _instance = this;
        // Keeping this object alive across scene loads lets OnLevelWasLoaded and both music
        // sources carry over from the menu into the game scene.
        DontDestroyOnLoad(gameObject);

        AnalyticsSender.Init();
        SendStartEvent("run", "1.1");
		// Options must be loaded before ChangeLanguage, which takes the saved language from them.
		UserDataHolder.LoadOptions ();
		PostWallPictures.Init ();
        LangManager.LoadData();
        LangManager.ChangeLanguage(UserDataHolder.Options.Language);
        SendStartEvent("system-language", "1.2");
        // Level and user data load in this coroutine one frame later, so they are not ready when
        // Start returns.
        StartCoroutine(Loading());

        if(Application.platform == RuntimePlatform.Android)
        {
            // Only Android gets an explicit frame-rate target; other platforms keep their default.
            Application.targetFrameRate = 60;
        }

        // Keeps the screen from dimming for as long as the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        LocalNotificationManager.Init();
    }

    /// <summary>
    /// All startup events share the category system and the screen loading; only the name and id
    /// vary.
    /// </summary>
    private void SendStartEvent(string evName, string eventId)
    {
        AnalyticsEvent ae = new AnalyticsEvent();
        ae.event_name = evName;
        ae.event_category = "system";
        ae.screen = "loading";
        ae.event_id = eventId;
        AnalyticsSender.SendEvent(ae);
    }

    public static AppController GetInstance()
    {
        return _instance;
    }

    #endregion

    #region LEVEL_MANAGMENT
    public LevelFieldData LoadLevel(int seasonIndex, int levelIndex, LevelType type)
    {
        return _levelLoader.GetLevel(seasonIndex, levelIndex);
    }

    public List<int[]> GetFixedTilesPositions()
    {
        return _levelLoader.GetFixedTilesPositions();
    }

    public LevelFieldData LoadCurrentLevel()
    {
        // Records the play with UserDataHolder before returning the level, so each call counts as
        // playing currentLevel; LoadLevel fetches without recording.
        UserDataHolder.PlayerPlayLevel(currentLevel);
        return _levelLoader.GetLevel(currentSeason, currentLevel);
    }

    public SeasonBlockData LoadLevelBlockData(int seasonIndex)
    {
        return _levelLoader.GetSeasonBlockData(seasonIndex);
    }

    public int GetStarsForLevel(int seasonIndex, int levelIndex, int points)
    {
        return _levelLoader.GetStarsForLevel(seasonIndex, levelIndex, points);
    }

    public TaskData GetTaskForLevel(int seasonIndex, int levelIndex)
    {
        return _levelLoader.GetTaskForLevel(seasonIndex, levelIndex);
    }


    #endregion

    #region APPLICATION_PAUSE

    private void OnApplicationPause(bool isPaused)
    {
        // Pause and resume are ignored entirely while the preloader scene is loaded.
        if(Application.loadedLevelName != "preloader")
        {
            if(!isPaused)
            {
                // Data is refreshed before listeners are notified, so OnApplicationUnpause
                // handlers see the updated values.
                UserDataHolder.RefreshDataAfterUnpause();
				ViralController.RefreshDataAfterUnpause();
                FireOnApplicationUnpauseEvent();
            }

            // Sent for both pause and resume, after any resume work above.
            SendPauseData(isPaused);
        }
    }

    private void SendPauseData(bool isPaused)
    {
        var eventToSend = new AnalyticsEvent();
        if(isPaused)
        {
            eventToSend.event_name = "app deactivate";
            eventToSend.event_id = "10.15";
        }
        else
        {
            eventToSend.event_name = "app activate";
            eventToSend.event_id = "10.14";
        }

        eventToSend.event_category = "system";
        eventToSend.screen = "system";
        AnalyticsSender.SendEvent(eventToSend);
    }
    #endregion

    #region INAPP_CONTENT 
    public bool IsInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void ShowNoInternetWindow(System.Action callback = null)
    {
        // The callback goes to the info window unchanged and may be null.
        SendNoInternetEvent();
        var window = GetInstance().WindowsController.ShowWindow(WindowType.Info) as GoodiesInfoWindow;
        window.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage, callback);
    }

    private void SendNoInternetEvent()
    {
        var ev = new AnalyticsEvent();
        ev.event_id = "10.25";
        ev.event_name = "auth-no-internet";
        ev.event_category = "screen view";
        ev.screen = "no internet";
        ev.event_label = "ssc via ";
        // The label becomes the prefix plus a short network code; for any other network type the
        // method returns here, so no event is sent.
        switch (SocialWorker.GetCurrentType())
        {
            case SocialNetworkType.Facebook: ev.event_label += "fb"; break;
            case SocialNetworkType.OK: ev.event_label += "ok"; break;
            case SocialNetworkType.VK: ev.event_label += "vk"; break;
            default: return;
        }
        AnalyticsSender.SendEvent(ev);
    }

    public float GetClapedDeltaTime()
    {
        // Caps the frame time: a frame of 0.1 s returns 0.066, and a frame of 0.016 s returns
        // 0.016.
        if (Time.deltaTime < 0.066f)
        {
            return Time.deltaTime;
        }
        else return 0.066f;
    }

    #endregion

    IEnumerator Loading()
    {
        // Waiting one frame lets Start finish before the level loading below runs.
        yield return null;

        _levelLoader = new LevelLoader();
        // _levelLoader becomes non-null only here, so every level method above depends on this
        // coroutine having reached this line.
        _levelLoader.LoadLevels();

        SendStartEvent("init-level", "1.3");

        SocialWorker.Init();
        ActionsController.Init();
        UserDataHolder.LoadUserData();
        LevelsTopDataHolder.LoadLevelsTopData();
        SendStartEvent("init-user", "1.4");

        ViralController.Init();

        // The menu scene is requested only after level, user and viral data have loaded.
        Application.LoadLevel(MENU_SCENE_NAME);
        SendStartEvent("appstart", "1.5");

		AdHelper.Init ();
    }

    public void RefreshLevels(string data)
    {
        // Replaces the loaded levels with the given data, as the cheat scene does after fetching
        // data from its server.
        _levelLoader.LoadLevels(data);
    }
    
    public int GetCurrentLevelEnumeration()
    {
        // Flattens season and level into one index: season 1, level 3 gives MAX_LEVEL_IN_SEASON +
        // 3, and the readable number below adds 1.
        return currentSeason * Constants.MAX_LEVEL_IN_SEASON + currentLevel;
    }

    public int GetCurrentReadableLevelNubmer()
    {
        return GetCurrentLevelEnumeration() + 1;
    }

    private void FireOnApplicationUnpauseEvent()
    {
        if (OnApplicationUnpause != null)
        {
            OnApplicationUnpause();
        }
    }

    private void OnLevelWasLoaded(int i)
    {
        // Hides the indicator shown by LoadSceneAsync once any scene has loaded.
        if(LoadingIndicator != null)
        {
            LoadingIndicator.gameObject.SetActive(false);
        }

        if(WindowsController != null)
        {
            WindowsController.OnSceneChanged();
        }

        PlayBackroundMusic();
    }

    private void PlayBackroundMusic()
    {
        // With music off nothing changes here; stopping is done by StopBackgroundMusic through
        // ReportMusicSettingsChanges.
        if(UserDataHolder.Options.Music)
        {
            // The game scene uses GameMusic and every other scene TitleMusic; the isPlaying checks
            // keep a track that is already playing from restarting between scenes that share it.
            if (Application.loadedLevelName == GAME_SCENE_NAME)
            {
                if (!GameMusic.isPlaying)
                {
                    GameMusic.Play();
                }
                if (TitleMusic.isPlaying)
                {
                    TitleMusic.Stop();
                }
            }
            else
            {
                if (!TitleMusic.isPlaying)
                {
                    TitleMusic.Play();
                }
                if (GameMusic.isPlaying)
                {
                    GameMusic.Stop();
                }
            }
        }
    }

    void StopBackgroundMusic()
    {
        if (GameMusic.isPlaying)
        {
            GameMusic.Stop();
        }
        if (TitleMusic.isPlaying)
        {
            TitleMusic.Stop();
        }
    }

    public void StartBattle()
    {
		// The ad session is reported and the battle is started in UserDataHolder before the game
		// scene begins loading.
		AdHelper.ReportSessionStarted ();

        UserDataHolder.StartBattle();
        LoadSceneAsync(GAME_SCENE_NAME);
    }

    public void LoadSceneAsync(string sceneName)
    {
        if(LoadingIndicator != null)
        {
            // Refresh runs before the indicator is shown; OnLevelWasLoaded hides it again.
            LoadingIndicator.Refresh();
            LoadingIndicator.gameObject.SetActive(true);
        }

        StartCoroutine(LoadScene(sceneName)
        );
    }

    private IEnumerator LoadScene(string sceneName)
    {
        // Nothing runs after the load completes; follow-up work happens in OnLevelWasLoaded.
        yield return Application.LoadLevelAsync(sceneName);
    }

    public void ReportMusicSettingsChanges()
    {
        if(UserDataHolder.Options.Music)
        {
            PlayBackroundMusic();
        }
        else
        {
            StopBackgroundMusic();
        }
    }

    public static AnalyticsSender GetAnalyticsSender()
    {
        return _instance.AnalyticsSender;
    }
}
