/*
 * Drives the game's start-up and main menu as a player would. Each test starts the game through
 * Play, sends typed commands such as clicks, keys and frames, and then checks the rendered screen
 * text, the scene objects and the player data. Launch is the shared entry point, and LaunchToMenu
 * also closes the invite window if it is showing. A Launch with no file starts from a new
 * temporary PlayerPrefs file, so tests do not share saved data. A relaunch with Play.PrefsFile
 * reads back whatever the test wrote with WriteUserData, as a later session would.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start and the menu (jobs.md J1-J8, J39), driven from the host's scenes with typed input.
/// </summary>
public class MenuTests
{
	private static void Launch(string prefsFile = null)
	{
		// With a null file, Play.Start creates a new PlayerPrefs file in a fresh temp folder, so
		// the player starts new.
		Play.Start(prefsFile);
		// Play.Start returns as the menu scene loads; its Starts run in the next frame.
		Play.Run("frames 1");
		// This fails early if the preloader did not reach the menu within the frames Play.Start
		// allows.
		Assert.Equal("menu", Application.loadedLevelName);
	}

	/// <summary>
	/// Launches and closes the invite offer a never-signed-in player gets on a first start.
	/// </summary>
	private static void LaunchToMenu(string prefsFile = null)
	{
		Launch(prefsFile);
		// Screen text lists objects by their clone names, so a substring check is enough. When no
		// invite window is showing, nothing is clicked.
		if (Play.Screen().Contains("InviteWindow(Clone)"))
		{
			Play.Run("click InviteCloseButton");
		}
	}

	private static string MenuLabel(string button)
	{
		// Inactive objects are searched too, and Scene.Find returns the newest match, so after a
		// relaunch the current menu's label is read. A missing button or Label child throws
		// instead of returning a value.
		return Scene.Find(button, true).transform.Find("Label").GetComponent<TextMesh>().text;
	}

	private static int LevelMoves()
	{
		// These are the moves for season 0, level 0 as the running game holds them in memory, not
		// as the file on disk has them.
		return AppController.GetInstance().GetTaskForLevel(0, 0).Moves;
	}

	private static string LevelsFile()
	{
		return File.ReadAllText(Path.Combine(Engine.ResourcesPath, "Levels", "res.json"));
	}

	[Fact]
	public void FirstLaunchLoadsEverythingAndOpensTheMenuWithTheInviteOffer()
	{
		Launch();

		Assert.True(UserDataHolder.IsApplicationFirstLaunch());
		Assert.Equal(5, UserDataHolder.GetLives());
		Assert.True(UserDataHolder.Options.Music);
		Assert.True(UserDataHolder.Options.Sound);
		// The expected value comes from the resource file, so the test hard-codes no level data.
		int moves = (int)JsonNode.Parse(LevelsFile())["seasons"][0]["levels"][0]["moves"];
		Assert.Equal(moves, LevelMoves());
		Assert.Equal(LangType.EN, LangManager.CurrentLanguage);
		Assert.Equal("Play", MenuLabel("PlayAsGuestButton"));
		Assert.True(AppController.GetInstance().TitleMusic.isPlaying);
		Assert.Contains("InviteWindow(Clone)", Play.Screen());
	}

	[Fact]
	public void ASceneChangeTakesAwayTheOpenWindows()
	{
		Launch();
		// The scene-change handler is called directly without loading a scene. One frame then lets
		// the window removal take effect.
		AppController.GetInstance().WindowsController.OnSceneChanged();
		Play.Run("frames 1");
		Assert.DoesNotContain("InviteWindow(Clone)", Play.Screen());
	}

	[Fact]
	public void LaterLaunchReadsTheSavedDataAndDoesNotOfferTheInviteAgain()
	{
		LaunchToMenu();
		// The flag is cleared and written to the current PrefsFile. The next Launch passes that
		// file, so the data survives Play.Start's reset of the game's statics.
		UserDataHolder.SetApplicationFirstLaunch(false);
		UserDataHolder.WriteUserData();

		Launch(Play.PrefsFile);

		Assert.False(UserDataHolder.IsApplicationFirstLaunch());
		Assert.DoesNotContain("InviteWindow(Clone)", Play.Screen());
		Assert.Contains("PlayAsGuestButton", Play.Screen());
	}

	[Fact]
	public void FirstPlayShowsTheComicAndItsCloseStartsTheFirstLevel()
	{
		LaunchToMenu();

		Play.Run("click PlayAsGuestButton");
		Assert.Contains("A storm swept over the sea...", Play.Screen());
		// Two Next clicks go through the comic pages. The third click closes the comic, and 10
		// frames give the game scene time to load.
		Play.Run("click ComicsNextButton", "click ComicsNextButton");
		Assert.Contains("Help him find them all!", Play.Screen());
		Play.Run("click ComicsNextButton", "frames 10");

		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal(0, AppController.GetInstance().currentSeason);
		Assert.Equal(0, AppController.GetInstance().currentLevel);
		// Finishing the comic is what clears the first-launch flag.
		Assert.False(UserDataHolder.IsApplicationFirstLaunch());
	}

	[Fact]
	public void PlayAfterTheFirstLaunchGoesToTheMap()
	{
		LaunchToMenu();
		UserDataHolder.SetApplicationFirstLaunch(false);
		UserDataHolder.WriteUserData();
		LaunchToMenu(Play.PrefsFile);

		Play.Run("click PlayAsGuestButton", "frames 10");

		Assert.Equal("map", Application.loadedLevelName);
	}

	[Fact]
	public void LanguageSwitchChangesTheMenuTextsAndIsKeptForTheNextStart()
	{
		LaunchToMenu();

		// Opening the language menu and choosing the inactive language switches the game to RU.
		Play.Run("click LanguageButton", "click UnactiveLanguageButton");

		Assert.Equal("Играть", MenuLabel("PlayAsGuestButton"));
		Assert.Equal("Войти", MenuLabel("FBAuthButton"));
		Assert.Equal("logoRu", Scene.Sprite("Logo", true));
		Assert.Equal("iconRu", Scene.Sprite("LanguageButton", true));

		// Relaunching from the same prefs file shows that the language choice was saved.
		Launch(Play.PrefsFile);
		Assert.Equal(LangType.RU, LangManager.CurrentLanguage);
		Assert.Equal("Играть", MenuLabel("PlayAsGuestButton"));
	}

	[Fact]
	public void MusicAndSoundSwitchesAreObeyedAndSavedInTheOptions()
	{
		LaunchToMenu();
		AudioSource title = AppController.GetInstance().TitleMusic;

		// Music and sound both start on, so one click on each switch turns both off, and their
		// strike-through lines appear.
		Play.Run("click SettingsButton", "click SettingsMusicButton", "click SettingsSoundButton");
		Assert.False(title.isPlaying);
		Assert.True(Scene.Find("SettingsMusicLine", true).activeInHierarchy);
		Assert.True(Scene.Find("SettingsSoundLine", true).activeInHierarchy);
		Play.Run("click SettingsCloseButton");
		Assert.DoesNotContain("SettingsWindow(Clone)", Play.Screen());

		// The menu's drop-down switch turns the music back on.
		Play.Run("click SettingsPanelButton", "click MusicButton");
		Assert.True(title.isPlaying);

		// After the relaunch, music is on because the drop-down turned it back on, and sound is
		// still off. Both switches were therefore saved, not only applied.
		Launch(Play.PrefsFile);
		Assert.True(UserDataHolder.Options.Music);
		Assert.False(UserDataHolder.Options.Sound);
		Assert.True(Scene.Find("SoundLine", true).activeInHierarchy);
	}

	[Fact]
	public void HelpWindowShowsTheSupportAddressTheDeviceIdAndTheVersion()
	{
		LaunchToMenu();

		Play.Run("click HelpButton");

		string screen = Play.Screen();
		Assert.Contains("\"Support: support-android@example.com\"", screen);
		// The expected ID comes from the same bridge the window reads, so it matches whatever the
		// host reports.
		Assert.Contains("\"Your ID: " + AppController.GetInstance().AnalyticsSender.IdBridge.GetAndroidID() + "\"", screen);
		Assert.Contains("AppVersion \"1.0\"", screen);
		Play.Run("click AppInfoOkButton");
		Assert.DoesNotContain("AppInfoWindow(Clone)", Play.Screen());
	}

	[Fact]
	public void ExitWindowOpensByButtonOrEscapeOnceAndQuitsOnConfirm()
	{
		LaunchToMenu();

		Play.Run("click ExitButton", "click ExitCancelButton");
		Assert.DoesNotContain("ExitWindow(Clone)", Play.Screen());
		Assert.False(Engine.QuitRequested);

		// The second Escape must not open a second window. IndexOf equals LastIndexOf only when
		// the name appears at most once, and the next check proves it appears.
		Play.Run("key Escape", "key Escape");
		string screen = Play.Screen();
		Assert.Equal(screen.IndexOf("ExitWindow(Clone)"), screen.LastIndexOf("ExitWindow(Clone)"));
		Assert.Contains("\"Do you really want to leave?\"", screen);
		Play.Run("click ExitConfirmButton");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void CheatSceneOpensLevelsClosesAllAndRefreshesTheLevelsFromTheServer()
	{
		LaunchToMenu();
		Play.Run("click CheatButton");
		Assert.Equal("cheat", Application.loadedLevelName);

		// Season 2 and level 5, counted from 1, open season index 1. They mark every earlier level
		// passed: all of season 0 (up to index 11) and season 1 indices 0 to 4. Index 5 stays
		// unpassed.
		Play.Run("type SeasonInput 2", "type LevelInput 5", "click OpenButton");
		Assert.True(UserDataHolder.IsSeasonOpened(1));
		Assert.True(UserDataHolder.IsLevelPassed(0, 11));
		Assert.True(UserDataHolder.IsLevelPassed(1, 4));
		Assert.False(UserDataHolder.IsLevelPassed(1, 5));

		// A blank season opens nothing and breaks nothing.
		Play.Run("type SeasonInput", "click OpenButton");
		Assert.True(UserDataHolder.IsLevelPassed(1, 4));
		Assert.False(UserDataHolder.IsLevelPassed(1, 5));

		Play.Run("click CloseAllButton");
		Assert.False(UserDataHolder.IsLevelPassed(0, 0));
		Assert.False(UserDataHolder.IsSeasonOpened(1));

		// Levels changed in memory come back as the server has them.
		int moves = LevelMoves();
		JsonNode levels = JsonNode.Parse(LevelsFile());
		levels["seasons"][0]["levels"][0]["moves"] = moves + 50;
		AppController.GetInstance().RefreshLevels(levels.ToJsonString());
		Assert.Equal(moves + 50, LevelMoves());
		Text status = Scene.Find("StatusText", true).GetComponent<Text>();
		Play.Run("click RefreshButton");
		// The refresh finishes asynchronously, so the test polls one frame at a time, up to 100
		// frames, for the done status.
		for (int i = 0; i < 100 && status.text != "Status: done"; i++)
		{
			Play.Run("frames 1");
		}
		Assert.Equal("Status: done", status.text);
		Assert.Equal(moves, LevelMoves());

		Play.Run("click ExitButton");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void ResumeRefreshesThePlayersDataBeforeRaisingTheEvent()
	{
		LaunchToMenu();
		// Reflection reaches the private static player data. It sets lives below five and a life
		// timer 4000 seconds in the past.
		UserData data = (UserData)typeof(UserDataHolder).GetField("_userData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		data.Lives = 2;
		data.LiveTime = DateTime.Now.AddSeconds(-4000).ToString("yyyy.MM.dd HH:mm:ss");
		int raised = 0;
		int livesSeen = 0;
		AppController.GetInstance().OnApplicationUnpause += delegate
		{
			raised++;
			livesSeen = UserDataHolder.GetLives();
		};

		// Pausing on its own neither raises the event nor recalculates lives.
		Play.Run("pause");
		Assert.Equal(0, raised);
		Assert.Equal(2, UserDataHolder.GetLives());

		Play.Run("resume");
		Assert.Equal(1, raised);
		// The handler records 4 lives, so resuming credited the elapsed time before raising the
		// event, not after.
		Assert.Equal(4, livesSeen);
	}
}
