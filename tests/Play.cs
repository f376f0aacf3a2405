using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game from the host's scenes, as `dotnet run --project host` does, and drives it with
/// the same typed commands.
/// </summary>
public static class Play
{
	public static string PrefsFile { get; private set; }

	/// <summary>
	/// A fresh run: PlayerPrefs in a new temp file, or the given one for a later launch with saved
	/// data; "preloader" loaded and frames run until the menu is up.
	/// </summary>
	public static void Start(string prefsFile = null)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
		Engine.Reset();
		Engine.PlayerPrefsPath = PrefsFile;
		Program.RegisterScenes();
		Engine.LoadScene("preloader");
		for (int i = 0; i < 600 && Application.loadedLevelName != "menu"; i++)
		{
			Engine.Frame();
		}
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
}
