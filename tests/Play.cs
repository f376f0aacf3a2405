using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game from the host's scenes, as `dotnet run --project host` does, and drives it with
/// the same typed commands.
/// </summary>
public static class Play
{
	public static string PrefsFile { get; private set; }

	/// <summary>
	/// A fresh run: PlayerPrefs in a new temp folder, or the given file for a later launch with saved
	/// data; the game's statics as a new process has them; "preloader" loaded and frames run until
	/// the menu is up.
	/// </summary>
	public static void Start(string prefsFile = null)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// A device of its own: the Facebook session file lives beside the PlayerPrefs file.
		PrefsFile = prefsFile ?? NewPrefsFile();
		Engine.Reset();
		ResetGameStatics();
		Engine.PlayerPrefsPath = PrefsFile;
		Program.RegisterScenes();
		Engine.LoadScene("preloader");
		for (int i = 0; i < 600 && Application.loadedLevelName != "menu"; i++)
		{
			Engine.Frame();
		}
		// The menu's Start runs in the frame after its scene is built.
		Engine.Frame();
	}

	/// <summary>
	/// A player past the intro comic and the tutorials, never signed in.
	/// </summary>
	public static UserData Player()
	{
		UserData data = new UserData();
		data.ApplicationFirstLaunch = false;
		data.TutorialSelectionComplete = true;
		data.TutorialNormalModeComplete = true;
		data.TutorialJarModeComplete = true;
		data.TutorialTimeModeComplete = true;
		return data;
	}

	/// <summary>
	/// The player's data in the PlayerPrefs file (by default one in a new temp folder), as an
	/// earlier launch leaves it; returns the file.
	/// </summary>
	public static string Save(UserData data, string prefsFile = null)
	{
		prefsFile = prefsFile ?? NewPrefsFile();
		Engine.PlayerPrefsPath = prefsFile;
		Engine.Reset();
		PlayerPrefsSaver.WriteUserData(data);
		return prefsFile;
	}

	/// <summary>
	/// A start with the saved player (or the data saved so far, for null), then from the menu: the
	/// invite offer closed if it is up, and Play opens the map.
	/// </summary>
	public static void OpenMap(UserData data)
	{
		Start(data != null ? Save(data) : PrefsFile);
		if (AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.InviteFriends))
		{
			Run("click InviteCloseButton");
		}
		Run("click PlayAsGuestButton", "frames 3");
		Assert.Equal("map", Application.loadedLevelName);
	}

	/// <summary>
	/// A port on 127.0.0.1 nothing listens on: a server that is down.
	/// </summary>
	public static int ClosedPort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Run(command);
		}
	}

	public static string Screen()
	{
		return Program.Screen();
	}

	private static string NewPrefsFile()
	{
		return Path.Combine(Directory.CreateTempSubdirectory("game-test-").FullName, "playerprefs.json");
	}

	private static readonly List<KeyValuePair<FieldInfo, object>> Statics = new List<KeyValuePair<FieldInfo, object>>();

	/// <summary>
	/// Keeps the game's static fields as the process starts with them, before any test runs.
	/// </summary>
	[ModuleInitializer]
	internal static void KeepGameStatics()
	{
		foreach (Type type in typeof(AppController).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters)
			{
				continue;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral)
				{
					Statics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
				}
			}
		}
	}

	/// <summary>
	/// The game's static fields as a new process has them (collections refilled with what they held).
	/// </summary>
	private static void ResetGameStatics()
	{
		foreach (KeyValuePair<FieldInfo, object> kept in Statics)
		{
			object now = kept.Key.GetValue(null);
			if (kept.Key.IsInitOnly)
			{
				Refill(now, kept.Value);
			}
			else
			{
				kept.Key.SetValue(null, Copy(kept.Value));
			}
		}
	}

	private static object Copy(object value)
	{
		if (value is IList || value is IDictionary)
		{
			object copy = Activator.CreateInstance(value.GetType(), value is Array ? new object[] { ((Array)value).Length } : null);
			Refill(copy, value);
			return copy;
		}
		return value;
	}

	private static void Refill(object target, object source)
	{
		if (target is Array)
		{
			Array.Copy((Array)source, (Array)target, ((Array)source).Length);
		}
		else if (target is IList)
		{
			((IList)target).Clear();
			foreach (object item in (IList)source)
			{
				((IList)target).Add(item);
			}
		}
		else if (target is IDictionary)
		{
			((IDictionary)target).Clear();
			foreach (DictionaryEntry entry in (IDictionary)source)
			{
				((IDictionary)target).Add(entry.Key, entry.Value);
			}
		}
	}
}
