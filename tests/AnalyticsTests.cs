/*
 * These tests play the game and then read the analytics events that an HTTP endpoint has appended,
 * one JSON object per line, to the file named by SERVERS_ANALYTICS. Each test records the file's
 * length before starting, plays, and then calls WaitFor. WaitFor re-reads only the lines after
 * that offset until a check on them passes. Find keeps just the events carrying this run's
 * install_time, and Text reads one string field from an event. A missing key makes GetProperty
 * throw, which fails the test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// J37: events leave through EventTracker for http://analytics.example, which the run's http_proxy
/// points at the servers stand-in; it stores them as JSON lines in the file named by SERVERS_ANALYTICS.
/// </summary>
public class AnalyticsTests
{
	/// <summary>
	/// When the variable is unset this is null: File.Exists(null) is false, so Length gives 0,
	/// Events returns an empty list, and WaitFor uses up its tries.
	/// </summary>
	private static readonly string EventsFile = Environment.GetEnvironmentVariable("SERVERS_ANALYTICS");

	[Fact]
	public void AStartSendsTheStartEventsWithTheDeviceFields()
	{
		// The offset is taken before Play.Start, so lines left over from earlier tests are skipped
		// by the Seek in Events.
		long from = Length();
		Play.Start();
		string installTime = PlayerPrefs.GetString("install_time");
		// The start events wait in one package, sent SessionDuration (10 s) after the first.
		Play.Run("wait 11");

		// Each pair is an event_id and the event name it must carry.
		string[][] expected =
		{
			new[] { "1.1", "run" }, new[] { "1.2", "system-language" }, new[] { "1.3", "init-level" },
			new[] { "1.4", "init-user" }, new[] { "1.5", "appstart" }
		};
		// 1.5 is waited on because it comes last in the package; the other ids are then looked up
		// in that same list.
		List<JsonElement> events = WaitFor(from, list => Find(list, "1.5", installTime) != null);
		foreach (string[] id in expected)
		{
			JsonElement? found = Find(events, id[0], installTime);
			Assert.True(found.HasValue, "event " + id[0] + " did not reach the endpoint");
			JsonElement ev = found.Value;
			Assert.Equal(id[1], Text(ev, "event"));
			Assert.Equal("system", Text(ev, "event_category"));
			Assert.Equal("loading", Text(ev, "screen"));
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, Text(ev, "idfv_gadid"));
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, Text(ev, "android_id"));
			Assert.Equal("com.example.dragon", Text(ev, "app_id"));
			Assert.Equal("1.0", Text(ev, "app_version"));
			Assert.Equal("sandbox", Text(ev, "environment"));
			Assert.Equal(Application.systemLanguage.ToString(), Text(ev, "device_language"));
			Assert.Equal(SystemInfo.deviceModel, Text(ev, "device_model"));
			Assert.Equal(SystemInfo.operatingSystem, Text(ev, "os_name"));
			Assert.Equal(Screen.width + "x" + Screen.height, Text(ev, "screen_resolution"));
			// ParseExact throws on any other layout, so the call alone fails the test for a badly
			// formatted time.
			DateTime.ParseExact(Text(ev, "event_time"), "yyyy.MM.dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
		// 1.4 follows the user data's load: a new player's five lives.
		Assert.Equal(5, Find(events, "1.4", installTime).Value.GetProperty("balance_attempts").GetInt32());
	}

	[Fact]
	public void ALevelStartedAndWonSendsItsLevelEventsWithTheLevelsValues()
	{
		long from = Length();
		Play.Start();
		string installTime = PlayerPrefs.GetString("install_time");
		// A first launch: Play shows the comic, whose close starts season 0, level 0 (15 moves, 10 red, gold at 2400).
		Play.Run("click InviteCloseButton", "click PlayAsGuestButton", "frames 30",
			"click ComicsNextButton", "click ComicsNextButton", "click ComicsNextButton", "frames 60");
		Assert.Equal("game", Application.loadedLevelName);
		// A move that makes a line (red first), not tried in vain yet.
		HashSet<string> tried = new HashSet<string>();
		// The loop makes at most 60 moves and stops early once level (0,0) is passed or the game
		// scene is left.
		for (int i = 0; i < 60 && !UserDataHolder.IsLevelPassed(0, 0) && Application.loadedLevelName == "game"; i++)
		{
			string before = Snapshot();
			// A red line that has not been tried is preferred. Otherwise any untried line is
			// taken, and mustFind true fails the test if none is left.
			int[] swap = Board.FindMove(run => true, false, type => type == ItemType.RedTile, tried) ?? Board.FindMove(run => true, true, null, tried);
			Board.Tap(swap);
			Play.Run("frames 90");
			// An unchanged board means the swap was undone, so the pair is skipped next time. Any
			// change makes a new board, which clears the list.
			if (Snapshot() == before)
			{
				tried.Add(string.Join(",", swap));
			}
			else
			{
				tried.Clear();
			}
		}
		Assert.True(UserDataHolder.IsLevelPassed(0, 0), Play.Screen());
		Play.Run("frames 60");
		Engine.Quit();

		List<JsonElement> events = WaitFor(from, list => Find(list, "2.6", installTime) != null);
		// The start event is 2.4, or 2.5 if there is no 2.4.
		JsonElement? start = Find(events, "2.4", installTime) ?? Find(events, "2.5", installTime);
		JsonElement? win = Find(events, "2.6", installTime);
		Assert.True(start.HasValue, "no level start event");
		Assert.True(win.HasValue, "no level win event");
		Assert.Equal("start game", Text(start.Value, "event_category"));
		Assert.Equal(10, start.Value.GetProperty("value6").GetInt32());
		Assert.Equal("win game", Text(win.Value, "event"));
		foreach (JsonElement ev in new[] { start.Value, win.Value })
		{
			Assert.Equal(0, ev.GetProperty("level").GetInt32());
			Assert.Equal(15, ev.GetProperty("value4").GetInt32());
			Assert.Equal(2400, ev.GetProperty("value5").GetInt32());
			Assert.Equal(1, ev.GetProperty("game_count").GetInt32());
		}
		int stars = UserDataHolder.GetStarsForLevel(0, 0);
		Assert.Equal(UserDataHolder.GetScoreForLevel(0, 0), win.Value.GetProperty("event_value").GetInt32());
		Assert.Equal(stars, win.Value.GetProperty("value3").GetInt32());
		Assert.Equal(stars + " stars", Text(win.Value, "event_label"));
		// The win's value6 is at least the 10 red tiles of the level's target.
		Assert.True(win.Value.GetProperty("value6").GetInt32() >= 10);
	}

	private static string Snapshot()
	{
		System.Text.StringBuilder board = new System.Text.StringBuilder();
		foreach (BaseItem item in Board.Items())
		{
			// Empty cells give "." and others the type's number. Only equality between two
			// snapshots matters.
			board.Append(item == null ? "." : ((int)item.Type).ToString()).Append(',');
		}
		return board.ToString();
	}

	private static long Length()
	{
		return File.Exists(EventsFile) ? new FileInfo(EventsFile).Length : 0;
	}

	// The events stored after the given offset, waiting (up to 10 s) until they satisfy the check.
	private static List<JsonElement> WaitFor(long from, Func<List<JsonElement>, bool> done)
	{
		List<JsonElement> events = new List<JsonElement>();
		// Up to 200 reads 50 ms apart, about 10 s. The last list is returned even if the check
		// never passed, so the asserts that follow report what is missing.
		for (int i = 0; i < 200; i++)
		{
			events = Events(from);
			if (done(events))
			{
				break;
			}
			Thread.Sleep(50);
		}
		return events;
	}

	private static List<JsonElement> Events(long from)
	{
		List<JsonElement> events = new List<JsonElement>();
		if (!File.Exists(EventsFile))
		{
			return events;
		}
		// FileShare.ReadWrite lets the file be opened while the endpoint may still hold it open
		// for writing.
		using (FileStream stream = new FileStream(EventsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		using (StreamReader reader = new StreamReader(stream))
		{
			// The seek happens before the reader has buffered anything, so reading starts at the
			// byte offset taken by Length.
			stream.Seek(from, SeekOrigin.Begin);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.Length > 0)
				{
					using (JsonDocument doc = JsonDocument.Parse(line))
					{
						// Clone is needed because the JsonDocument is disposed at the end of this
						// block, which would leave its RootElement unusable.
						events.Add(doc.RootElement.Clone());
					}
				}
			}
		}
		return events;
	}

	// This run's event of that id: earlier tests may leave events that go out with this run's.
	private static JsonElement? Find(List<JsonElement> events, string id, string installTime)
	{
		foreach (JsonElement ev in events)
		{
			// The first match in file order is returned, so a repeated id from this run yields its
			// earliest line.
			if (Text(ev, "event_id") == id && Text(ev, "install_time") == installTime)
			{
				return ev;
			}
		}
		return null;
	}

	private static string Text(JsonElement ev, string key)
	{
		return ev.GetProperty(key).GetString();
	}
}
