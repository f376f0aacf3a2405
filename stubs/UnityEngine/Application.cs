// Stand-in for Unity 4's UnityEngine.Application: scene loading by name at the end of the frame, platform facts.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string levelName = "";

		public static string loadedLevelName
		{
			get { return levelName; }
		}

		// Switches scenes at the end of this frame; the code after the call still runs in the old scene.
		public static void LoadLevel(string name)
		{
			World.RequestLoad(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			World.RequestLoad(levelName, op);
			return op;
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.WindowsEditor; }
		}

		public static bool isEditor
		{
			get { return true; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		// A writable folder beside the PlayerPrefs file.
		public static string persistentDataPath
		{
			get
			{
				string dir = Path.GetDirectoryName(Path.GetFullPath(Engine.PlayerPrefsPath));
				string path = Path.Combine(dir, "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// English unless the environment variable GAME_LANGUAGE names another (e.g. Russian).
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage lang;
				string setting = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
				if (!string.IsNullOrEmpty(setting) && Enum.TryParse(setting, true, out lang))
				{
					return lang;
				}
				return SystemLanguage.English;
			}
		}

		public static int targetFrameRate { get; set; }
	}
}
