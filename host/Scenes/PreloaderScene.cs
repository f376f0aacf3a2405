using UnityEngine;

/// <summary>
/// The first scene: the AppController root, which keeps itself (DontDestroyOnLoad) with its
/// services as children, and the title screen with the logo. AppController.Start loads everything
/// and then the menu (src/AppController.cs:228-251).
/// </summary>
public static class PreloaderScene
{
	public static void Build()
	{
		GameObject root = Parts.Root("AppController");
		AppController app = root.AddComponent<AppController>();

		app.TitleMusic = Music(root, "TitleMusic");
		app.GameMusic = Music(root, "GameMusic");
		app.WindowsController = Windows(root, app.TitleMusic);

		app.SocialWorker = Parts.Add<SocialWorker>(root, "SocialWorker");
		app.SocialWorker.ServerConnector = Parts.Connector(root);

		AnalyticsSender analytics = Parts.Add<AnalyticsSender>(root, "AnalyticsSender");
		analytics.IdBridge = analytics.gameObject.AddComponent<DeviceIdBridge>();
		analytics.AndroidAppId = "com.example.dragon";
		analytics.iOSAppId = "com.example.dragon";
		analytics.bundle_version = "1.0";
		analytics.Sandbox = true;
		app.AnalyticsSender = analytics;

		app.PaymentController = Parts.Add<PaymentController>(root, "PaymentController");
		app.AvatarLoader = Parts.Add<AvatarLoader>(root, "AvatarLoader");
		app.ActionsController = Parts.Add<ActionsController>(root, "ActionsController");
		app.adToAppController = Parts.Add<AdToAppController>(root, "AdToAppController");
		Parts.Add<NotificationSender>(root, "NotificationSender");

		// Shown by LoadSceneAsync, hidden when a scene has loaded.
		GameObject loading = Parts.Hidden(Parts.Child(root, "LoadingIndicator"));
		app.LoadingIndicator = loading.AddComponent<LoaderController>();
		app.LoadingIndicator.Label = Parts.Label(loading, LangElement.LoadingLabel).GetComponent<TextMeshController>();

		GameObject title = Parts.Root("Preloader");
		PreloaderController preloader = title.AddComponent<PreloaderController>();
		Parts.Add<tk2dCamera>(title, "Camera");
		preloader.Background = Parts.Sprite(title, "Background", "background").transform;
		preloader.Logo = Parts.Sprite(title, "Logo", "logoEn");
		preloader.LogoSprites = LogoSprites();

		root.SetActive(true);
		title.SetActive(true);
	}

	public static GUILocalizationSprite[] LogoSprites()
	{
		return new GUILocalizationSprite[]
		{
			new GUILocalizationSprite { Type = LangType.RU, SpriteName = "logoRu" },
			new GUILocalizationSprite { Type = LangType.EN, SpriteName = "logoEn" }
		};
	}

	private static AudioSource Music(GameObject root, string name)
	{
		AudioSource source = Parts.Add<AudioSource>(root, name);
		source.clip = new AudioClip { name = name };
		source.loop = true;
		source.playOnAwake = false;
		return source;
	}

	/// <summary>
	/// The window stack with its shadow (a renderer whose material has _TintColor) and the registry
	/// of window views: Resources/Windows/Goodies/&lt;Path&gt;.prefab.json, Path = the type's name.
	/// </summary>
	private static WindowsController Windows(GameObject root, AudioSource audio)
	{
		WindowsController windows = Parts.Add<WindowsController>(root, "WindowsController");
		GameObject shadow = Parts.Hidden(Parts.Child(windows.gameObject, "Shadow"));
		shadow.AddComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(0f, 0f, 0f, 0.6f));
		windows.Shadow = shadow;
		windows.WindowOpenClip = new AudioClip { name = "WindowOpen" };
		windows.WindowCloseClip = new AudioClip { name = "WindowClose" };
		windows.MainAudioSoure = audio;
		windows.ShowShadowSpeed = 28;

		// The types src opens (formats.md §8); the missing openers (map, post-level helper,
		// actions) add theirs here.
		WindowType[] types =
		{
			WindowType.LevelStart, WindowType.Info, WindowType.Bank, WindowType.BuyLives,
			WindowType.BuyBonus, WindowType.LevelExit, WindowType.InviteFriends, WindowType.Action,
			WindowType.Auth, WindowType.Reward, WindowType.StepsFromFriend, WindowType.AuthSuccess,
			WindowType.BadSocialNetworkWindow, WindowType.Comics, WindowType.CoinsFromFriends,
			WindowType.Ad, WindowType.ExitGame, WindowType.Settings, WindowType.Help, WindowType.Mail,
			WindowType.WinLevel, WindowType.EndMoves, WindowType.LooseLevel, WindowType.OpenSeason,
			WindowType.Seashell, WindowType.Treasure, WindowType.ClosedSeason
		};
		windows.Windows = new WindowInfo[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			windows.Windows[i] = new WindowInfo { Type = types[i], Path = types[i].ToString() };
		}
		return windows;
	}
}
