using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Facebook.Unity;
using ServerDataModel;
using UnityEngine;
using Xunit;
using static Scene;

/// <summary>
/// Social login, friends and the game server (jobs.md J25-J35) against the servers stand-in
/// (GAME_SERVER_PORT) and the Facebook stand-in's graph: the player 100, friends 101-103 who play,
/// 102 ahead of the others, 201-202 to invite. Each test is a device of its own: a folder with its
/// PlayerPrefs file and Facebook session, a player saved beforehand past the intro comic. The
/// server keeps its state across tests (and runs), so points are new each run and the day's coin
/// takes are tolerated.
/// </summary>
public class SocialTests : IDisposable
{
	private const string Key = "YOUR_REQUEST_KEY/";

	private readonly List<string> _devices = new List<string>();

	public void Dispose()
	{
		FB.NextDialogCancelled = false;
		foreach (string device in _devices)
		{
			Directory.Delete(device, true);
		}
	}

	[Fact]
	public void LoginFromTheMenuBringsProfileFriendsTheServersProgressAnd500Coins()
	{
		int level1 = Stamp();
		int level2 = Stamp() + 1;
		// Another device of the player's saved level 1 on the server; this one has won level 2.
		Server("refreshSeasonUser", Seasons((1, level1)), "100");
		UserData player = Play.Player();
		Won(player, 1, level2);
		Start(NewDevice(player));
		int coins = UserDataHolder.GetCoins();

		Login();

		SocialWorker worker = AppController.GetInstance().SocialWorker;
		Assert.Equal("Alex Turner", worker.GetCurrentSocialProfile().Name);
		Assert.Equal(new[] { "101", "102", "103" }, worker.GetAppFriends().Select(f => f.Uid));
		Assert.Equal(new[] { "201", "202" }, worker.GetInvitableFriends().Select(f => f.Uid));
		CheckpointData[] levels = UserDataHolder.GetSocialPlayerProgress().user.seasons[0].checkpoints;
		// Both sides merged, on the server (the best of each) and on this device.
		JsonArray stored = ServerSeasons("100")[0]["checkpoints"].AsArray();
		Assert.True(stored[0]["point"].GetValue<int>() >= level1 && stored[1]["point"].GetValue<int>() >= level2);
		Assert.True(levels[0].win && levels[1].win);
		Assert.Equal(stored[0]["point"].GetValue<int>(), levels[0].point);
		Assert.Equal(stored[1]["point"].GetValue<int>(), levels[1].point);
		Assert.Equal(coins + 500, UserDataHolder.GetCoins());
		Assert.True(AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.AuthSuccess));
		Assert.Equal("iconLogoutFB", Sprite("LogoutIcon"));

		// The next login on this device is not the first one.
		Play.Run("click SettingsPanelButton", "click LogoutButton", "frames 3", "click FBAuthButton");
		Until(() => Integration.IsLogined() && worker.GetAppFriends().Count == 3 && Find("Indicator") == null);
		Assert.Equal(coins + 500, UserDataHolder.GetCoins());
	}

	/// <summary>
	/// The first login's events (slips S5, S6): auth-pass-first names Facebook, and the events
	/// after the login count the friends who play.
	/// </summary>
	[Fact]
	public void FirstLoginIsReportedAsFacebookWithTheFriendsWhoPlay()
	{
		string events = Environment.GetEnvironmentVariable("SERVERS_ANALYTICS");
		long from = File.Exists(events) ? new FileInfo(events).Length : 0;
		Start(NewDevice(Play.Player()));
		string installTime = PlayerPrefs.GetString("install_time");
		Login();
		// The events wait in one package, sent SessionDuration (10 s) after the first.
		Play.Run("wait 11");

		JsonNode first = null;
		JsonNode pass = null;
		Until(() =>
		{
			foreach (string line in ReadFrom(events, from))
			{
				JsonNode ev = JsonNode.Parse(line);
				if (ev["install_time"]?.GetValue<string>() == installTime)
				{
					first = ev["event_id"].GetValue<string>() == "10.26" ? ev : first;
					pass = ev["event_id"].GetValue<string>() == "10.7" ? ev : pass;
				}
			}
			return first != null && pass != null;
		});

		Assert.Equal("fb", first["event_label"].GetValue<string>());
		Assert.Equal(500, first["coin_operations"].GetValue<int>());
		Assert.Equal(3, pass["user_friends_app"].GetValue<int>());
		Assert.Equal(5, pass["user_friends_total"].GetValue<int>());
	}

	[Fact]
	public void LogoutSignsOutAndForgetsTheFriends()
	{
		Start(NewDevice(Play.Player()));
		Login();
		Play.Run("click AuthSuccessOkButton", "click SettingsPanelButton", "click LogoutButton", "frames 3");

		SocialWorker worker = AppController.GetInstance().SocialWorker;
		Assert.False(Integration.IsLogined());
		Assert.Empty(worker.GetAppFriends());
		Assert.Empty(worker.GetContainer().FriendProgressList);
		Assert.Equal(SocialNetworkType.None, PlayerPrefsSaver.ReadSocialData().Type);
		Assert.NotNull(Find("FBAuthButton"));
		Assert.NotNull(Find("PlayAsGuestButton"));
		Assert.Null(Find("LogoutButton"));
	}

	[Fact]
	public void WithTheServerDownTheLoginFailsWithAMessageAndTheMenuWorks()
	{
		string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", Play.ClosedPort().ToString());
		try
		{
			Start(NewDevice(Play.Player()));
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_PORT", port);
		}
		int coins = UserDataHolder.GetCoins();

		Play.Run("click FBAuthButton");
		WindowsController windows = AppController.GetInstance().WindowsController;
		Until(() => windows.HasActiveWindow(WindowType.Info));

		Assert.Equal(LangManager.GetText(LangElement.NoInternetHeader), Text("Header"));
		Assert.False(Integration.IsLogined());
		Assert.Null(Find("Indicator"));
		Assert.Equal(coins, UserDataHolder.GetCoins());
		Assert.True(AppController.GetInstance().SocialWorker.NeverLoginedBefore());
		Play.Run("click InfoOkButton", "click PlayAsGuestButton", "frames 3");
		Assert.Equal("map", Application.loadedLevelName);
	}

	[Fact]
	public void ProgressSavedAtOneLoginComesBackOnANewDevice()
	{
		int points = Stamp();
		UserData player = Play.Player();
		Won(player, 0, points);
		Start(NewDevice(player));
		Login();

		Start(NewDevice(Play.Player()));
		Assert.False(UserDataHolder.GetSocialPlayerProgress().user.seasons[0].checkpoints[0].win);
		Login();

		CheckpointData level1 = UserDataHolder.GetSocialPlayerProgress().user.seasons[0].checkpoints[0];
		Assert.True(level1.win);
		Assert.True(level1.point >= points);
	}

	/// <summary>
	/// A level won while signed in goes up to the server when the map opens after it (slip S11).
	/// </summary>
	[Fact]
	public void ALevelWonWhileSignedInReachesTheServerWhenTheMapOpens()
	{
		string prefs = NewDevice(Play.Player());
		Start(prefs);
		Login();

		Board.StartLevel(0, 7, Board.Levels(Board.Filler("0 7 r", "1 7 r", "2 6 r"), "{\"red\":3}", moves: 5, bronze: 100), prefs: prefs);
		Play.Run("tap 2 6", "tap 2 7");
		Board.Settle();
		Play.Run("wait 4", "click SeashellOkButton", "click Close");
		int points = UserDataHolder.GetScoreForLevel(0, 7);
		Until(() => Application.loadedLevelName == "map");
		Play.Run("frames 2");
		Assert.True(AppController.GetInstance().SocialWorker.IsSyncStarted());
		// A second sync asked for meanwhile is turned away and leaves the first one running.
		AppController.GetInstance().SocialWorker.StartSync();
		Assert.True(AppController.GetInstance().SocialWorker.IsSyncStarted());
		Until(() => !AppController.GetInstance().SocialWorker.IsSyncStarted());

		JsonNode level8 = ServerSeasons("100")[0]["checkpoints"].AsArray().First(c => c["checkpoint_number"].GetValue<int>() == 8);
		Assert.True(level8["win"].GetValue<bool>());
		Assert.Equal(points, level8["point"].GetValue<int>());
	}

	/// <summary>
	/// The map itself marks no friends (MapGUIController has no friend markers): their progress is
	/// asserted through the social data, and shown by the friend panel.
	/// </summary>
	[Fact]
	public void FriendsProgressShowsInTheFriendPanelWithAvatars()
	{
		Start(NewDevice(Play.Player()));
		Login();
		SocialWorker worker = AppController.GetInstance().SocialWorker;
		FriendsProgress ahead = worker.GetFriendProgress("102");
		Assert.Equal((1, 1), (ahead.season, ahead.level));
		Assert.Equal((0, 2), (worker.GetFriendProgress("101").season, worker.GetFriendProgress("101").level));

		Play.Run("click AuthSuccessOkButton", "click PlayButton", "frames 3");
		Assert.Equal("map", Application.loadedLevelName);
		Until(() => Find("Friend2/DefaultAvatar") == null && Find("RandomDefaultAvatar") == null);

		Assert.Equal(new[] { "3", "14", "1", "" }, Enumerable.Range(1, 4).Select(i => Text("Friend" + i + "/Level")));
		FriendNode node = Find("Friend2").GetComponent<FriendNode>();
		Assert.Equal("John Smith", node.Data.Name);
		Assert.True(node.ImageRenderer.enabled);
		Assert.NotNull(node.ImageRenderer.material.mainTexture);
		// The slot loaded again with no picture shows the add-friend sprite.
		node.Load(new FriendNodeData());
		Assert.Equal("avatarPlus", Sprite("Friend2/DefaultAvatar"));
		Assert.Equal("avatarPlus", Sprite("Friend4/DefaultAvatar"));
		Assert.True(Find("RandomAvatar").GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void FriendsTopOfALevelIsFetchedAndKept()
	{
		Start(NewDevice(Play.Player()));
		Login();
		SocialWorker worker = AppController.GetInstance().SocialWorker;
		FriendScoreData top = null;
		worker.OnFriendScoreRequestFinished += (FriendScoreData data) => top = data;

		// Level 3 of season 1: 102 has 3900 points, 101 1800, 103 none, the player none.
		worker.RequestFriendsLevelTop(0, 2);
		Until(() => top != null);

		Assert.Equal(new[] { "102", "101", "100" }, top.Data.Select(f => f.userId));
		Assert.Equal(new[] { 3900, 1800, 0 }, top.Data.Select(f => f.scores));
		Assert.Equal("John Smith", top.Data[0].name);
		Assert.Equal(new[] { "102", "101", "100" }, PlayerPrefsSaver.ReadLevelsTopData().Tops.Single(t => t.Season == 0 && t.Level == 2).Friends.Select(f => f.userId));
	}

	/// <summary>
	/// The buy-lives window's Ask friends goes to every friend who plays.
	/// </summary>
	[Fact]
	public void AskingFriendsForLivesLeavesThemARequest()
	{
		UserData player = Play.Player();
		player.Lives = 0;
		Start(NewDevice(player));
		Login();
		int before = Mail("101").Count(m => m["type"].GetValue<string>() == "life_request" && m["from"].GetValue<string>() == "100");
		int asked = -1;
		AppController.GetInstance().SocialWorker.OnLiveRequestSendFinished += (int count) => asked = count;

		Play.Run("click AuthSuccessOkButton", "click PlayButton", "frames 3", "click LivesButton", "click BuyLivesAskButton");
		Until(() => asked >= 0);

		Assert.Equal(3, asked);
		Assert.False(AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.BuyLives));
		Assert.Equal(before + 1, Mail("101").Count(m => m["type"].GetValue<string>() == "life_request" && m["from"].GetValue<string>() == "100"));
		Assert.Contains(Mail("103"), m => m["type"].GetValue<string>() == "life_request" && m["from"].GetValue<string>() == "100");
	}

	[Fact]
	public void MailIsReadAndAcceptedAddingALifeAndTheCountDrops()
	{
		// Friend 102 answers a request of the player's: a life waits for the player.
		Server("getLifeAddFriend", new JsonArray("102"), "100");
		JsonNode request = Mail("102").Last(m => m["type"].GetValue<string>() == "life_request" && m["from"].GetValue<string>() == "100");
		Server("getMailItemUser", request["id"].GetValue<int>(), "102");
		UserData player = Play.Player();
		player.Lives = 3;
		player.LiveTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
		Start(NewDevice(player));
		Login();
		Play.Run("click AuthSuccessOkButton", "click PlayButton", "frames 3");
		Assert.Equal("!", Text("MailButton/Quantity"));
		int count = ViralController.GetTotalMessagesCount();
		int index = ViralController.GetMessages().FindIndex(m => m.type == "life" && m.from == "102");
		int id = ViralController.GetMessages()[index].id;

		Play.Run("click MailButton", "frames 2");
		string node = "MailNode" + (index + 1);
		Assert.Equal("John", Text(node + "/FirstName"));
		Assert.Equal(LangManager.GetText(LangElement.MailWindowLable1), Text(node + "/Message"));
		Assert.Equal(LangManager.GetText(LangElement.MailWindowTakeButton), Text(node + "/Label"));
		Play.Run("click " + node);
		Until(() => ViralController.GetTotalMessagesCount() < count);

		Assert.Equal(count - 1, ViralController.GetTotalMessagesCount());
		Assert.Equal(4, UserDataHolder.GetLives());
		Assert.Null(Find(node));
		Assert.DoesNotContain(Mail("100"), m => m["id"].GetValue<int>() == id);
		Play.Run("click MailCloseButton");
		Assert.Equal(count > 1, Find("MailButton") != null);
	}

	/// <summary>
	/// The map's coins button opens the bank; closed without a purchase, it offers the coins from
	/// friends. Friends already asked today are no longer offered.
	/// </summary>
	[Fact]
	public void CoinsFromFriendsGive10CoinsAFriendOnceADay()
	{
		OpenCoinsFromFriends();
		int friends = ViralController.GetFriendsWithCoin().Count;
		int coins = UserDataHolder.GetCoins();
		WindowsController windows = AppController.GetInstance().WindowsController;
		Assert.True(windows.HasActiveWindow(WindowType.CoinsFromFriends));
		Assert.Equal(3, friends);
		Assert.Equal(friends, All("CoinsNode(Clone)/Check").Count);

		Play.Run("click CoinsAskButton");
		Until(() => !windows.HasActiveWindow(WindowType.CoinsFromFriends));

		Assert.Equal(coins + 10 * friends, UserDataHolder.GetCoins());
		Assert.Empty(ViralController.GetFriendsWithCoin());

		// Another login the same day: nobody left to ask.
		OpenCoinsFromFriends();
		coins = UserDataHolder.GetCoins();
		Assert.Empty(ViralController.GetFriendsWithCoin());
		Play.Run("click CoinsAskButton", "frames 30");
		Assert.NotNull(Find("CoinsNotFound"));
		Assert.Equal(coins, UserDataHolder.GetCoins());
	}

	private void OpenCoinsFromFriends()
	{
		Start(NewDevice(Play.Player()));
		Login();
		Play.Run("click AuthSuccessOkButton", "click PlayButton", "frames 3", "click CoinsButton", "click BankCloseButton", "frames 2");
	}

	[Fact]
	public void InviteFriendsFromAnEmptyFriendSlot()
	{
		Start(NewDevice(Play.Player()));
		Login();
		InviteData sent = null;
		AppController.GetInstance().SocialWorker.OnInviteFinished += (bool success, InviteData data) => sent = success ? data : new InviteData();
		Play.Run("click AuthSuccessOkButton", "click PlayButton", "frames 3", "click Friend4", "frames 2");
		Assert.Equal(new[] { "Peter", "Anna" }, All("InviteNode(Clone)/FirstName").Select(go => go.GetComponent<TextMesh>().text));

		Play.Run("click InviteSendButton");
		Until(() => sent != null);

		Assert.Equal(new[] { "201", "202" }, sent.UserIds);
		Assert.False(AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.InviteFriends));
	}

	/// <summary>
	/// The out-of-moves window's Ask friends; signed out, the moves window asks to log in first
	/// (the Auth window).
	/// </summary>
	[Fact]
	public void AskFriendsForMovesLogsInThroughTheAuthWindowFirst()
	{
		Board.StartLevel(0, 0, Board.Levels(Board.Filler("0 7 r", "1 7 r", "2 6 r"), "{\"red\":30}", moves: 1), prefs: NewDevice(Play.Player()));
		Play.Run("tap 2 6", "tap 2 7");
		Board.Settle();
		SocialWorker worker = AppController.GetInstance().SocialWorker;
		bool? result = null;
		InviteData sent = null;
		worker.OnAppRequestWindowFinished += (bool success, InviteData data) => { result = success; sent = data; };

		Play.Run("click AskFriends", "frames 2", "click AuthLoginButton");
		WindowsController windows = AppController.GetInstance().WindowsController;
		Until(() => windows.HasActiveWindow(WindowType.StepsFromFriend));
		Play.Run("frames 2");
		Assert.Equal("3 " + LangManager.GetText(LangElement.MovesFromFriendsWindowMoreFriends), Text("MovesSelected"));
		Play.Run("click MovesAskButton");
		Until(() => result != null);

		Assert.True(result.Value);
		Assert.Equal(new[] { "101", "102", "103" }, sent.UserIds);
		Assert.True(Integration.IsLogined());

		// Closing the window sends nothing.
		result = null;
		Play.Run("click AskFriends", "frames 2", "click MovesCloseButton");
		Assert.False(result.Value);
	}

	/// <summary>
	/// The win window's Share; PostWall logs in on its own first.
	/// </summary>
	[Fact]
	public void ShareToTheWallShowsProgressThenTheResult()
	{
		Board.StartLevel(0, 0, Board.Levels(Board.Filler("0 7 r", "1 7 r", "2 6 r"), "{\"red\":3}", moves: 5, bronze: 100), prefs: NewDevice(Play.Player()));
		Play.Run("tap 2 6", "tap 2 7");
		Board.Settle();
		Play.Run("wait 4", "click SeashellOkButton", "click Share");
		Assert.Equal(LangManager.GetText(LangElement.ShareProgressText), Text("ShareStatus"));
		Assert.Null(Find("Next"));
		Until(() => Find("Next") != null);
		Assert.Equal(LangManager.GetText(LangElement.ShareSuccess), Text("ShareStatus"));
		Assert.NotNull(Find("ShareSuccess"));
		Assert.True(Integration.IsLogined());

		// Cancelled in the dialog: the failure blinks and the controls come back.
		FB.NextDialogCancelled = true;
		Play.Run("click Share", "frames 5");
		Assert.Equal(LangManager.GetText(LangElement.ShareFailed), Text("ShareStatus"));
		Assert.Null(Find("Next"));
		Play.Run("wait 3");
		Assert.NotNull(Find("Next"));
	}

	private static void Won(UserData data, int level, int points)
	{
		data.Seasons[0].Levels[level].Win = true;
		data.Seasons[0].Levels[level].Score = points;
		data.Seasons[0].Levels[level].Stars = 1;
		data.Seasons[0].Levels[level].PlayCount = 1;
	}

	/// <summary>
	/// A device of its own: a folder with the saved player (and, later, its Facebook session).
	/// </summary>
	private string NewDevice(UserData data)
	{
		string device = Path.Combine(Path.GetTempPath(), "game-social-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(device);
		_devices.Add(device);
		return Play.Save(data, Path.Combine(device, "prefs.json"));
	}

	private static void Start(string prefs)
	{
		FB.NextDialogCancelled = false;
		Play.Start(prefs);
		Assert.Equal("menu", Application.loadedLevelName);
	}

	/// <summary>
	/// The menu's Facebook button, until the whole login chain has answered.
	/// </summary>
	private static void Login()
	{
		Play.Run("click FBAuthButton");
		Until(() => Find("Indicator") == null && AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.AuthSuccess));
	}

	/// <summary>
	/// Frames until the condition holds; the server answers on its own clock, so at most 20 s.
	/// </summary>
	private static void Until(Func<bool> condition)
	{
		DateTime end = DateTime.Now.AddSeconds(20);
		while (!condition())
		{
			Assert.True(DateTime.Now < end, "timed out");
			Engine.Frame();
			Thread.Sleep(2);
		}
	}

	/// <summary>
	/// Points higher than any an earlier run stored (the server keeps the best).
	/// </summary>
	private static int Stamp()
	{
		return (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1700000000L);
	}

	private static string[] ReadFrom(string path, long offset)
	{
		using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		{
			file.Seek(offset, SeekOrigin.Begin);
			return new StreamReader(file).ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		}
	}

	private static JsonArray Seasons(params (int number, int point)[] checkpoints)
	{
		JsonArray list = new JsonArray();
		foreach ((int number, int point) in checkpoints)
		{
			list.Add(new System.Text.Json.Nodes.JsonObject { ["checkpoint_number"] = number, ["point"] = point, ["play_count"] = 1, ["win"] = true });
		}
		return new JsonArray(new System.Text.Json.Nodes.JsonObject { ["season_id"] = 1, ["checkpoints"] = list });
	}

	private static JsonArray ServerSeasons(string uid)
	{
		return Server("getUserVars", uid)["user"]["seasons"].AsArray();
	}

	private static JsonArray Mail(string uid)
	{
		return Server("getUserVars", uid)["user"]["mail"]["mail"].AsArray();
	}

	/// <summary>
	/// A UserService call as another device (the player's or a friend's) makes it.
	/// </summary>
	private static JsonNode Server(string method, params JsonNode[] parameters)
	{
		JsonArray list = new JsonArray();
		foreach (JsonNode p in parameters)
		{
			list.Add(p);
		}
		list.Add(Key);
		string body = new System.Text.Json.Nodes.JsonObject { ["serviceName"] = "UserService", ["methodName"] = method, ["parameters"] = list }.ToJsonString();
		string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8085";
		using (HttpClient client = new HttpClient())
		{
			HttpResponseMessage reply = client.PostAsync("http://127.0.0.1:" + port + "/dragonFBTest/Amfphp/?contentType=application/json", new StringContent(body, Encoding.UTF8)).Result;
			return JsonNode.Parse(reply.Content.ReadAsStringAsync().Result);
		}
	}
}
