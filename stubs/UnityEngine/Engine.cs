// Stand-in for the Unity player itself (not a Unity API): the host-facing side of the engine; it does the player's part (scenes, frames, input).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public interface IClickable
	{
		void Click();
	}

	public static class Engine
	{
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly List<string> sceneOrder = new List<string>();
		private static string prefsPath;
		private static string resourcesPath;

		public static float FrameTime = 1f / 30f;

		// Set by Application.Quit; the host may end the run when it sees it.
		public static bool QuitRequested;

		public static string PlayerPrefsPath
		{
			get
			{
				if (prefsPath == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_PREFS");
					prefsPath = string.IsNullOrEmpty(env) ? "playerprefs.json" : env;
				}
				return prefsPath;
			}
			set
			{
				prefsPath = value;
				PlayerPrefs.Load();
			}
		}

		public static string ResourcesPath
		{
			get
			{
				if (resourcesPath == null)
				{
					resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
				}
				return resourcesPath;
			}
			set
			{
				resourcesPath = value;
				Resources.ClearCache();
			}
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name))
			{
				sceneOrder.Add(name);
			}
			scenes[name] = build;
		}

		internal static bool TryGetScene(string name, out Action build, out int index)
		{
			index = sceneOrder.IndexOf(name);
			return scenes.TryGetValue(name, out build);
		}

		public static void LoadScene(string name)
		{
			World.LoadNow(name);
		}

		public static void Frame()
		{
			Time.frames++;
			Time.frameDelta = FrameTime;
			Time.gameTime += FrameTime;
			WWW.CompletePending();
			Input.BeginFrame();
			RunStarts();
			foreach (MonoBehaviour mb in World.ActiveBehaviours())
			{
				if (mb.started && Alive(mb))
				{
					Messages.Send(mb, "Update");
				}
			}
			Scheduler.StepAll();
			foreach (MonoBehaviour mb in World.ActiveBehaviours())
			{
				if (mb.started && Alive(mb))
				{
					Messages.Send(mb, "OnGUI");
				}
			}
			Scheduler.EndOfFrame();
			World.ApplyDestroys();
			if (World.pendingLevel != null)
			{
				World.LoadNow(World.pendingLevel);
			}
			Input.EndFrame();
		}

		// Start, once, for every awake and enabled behaviour that has not had it (and for those their Starts create).
		private static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in World.ActiveBehaviours())
				{
					if (!mb.started && mb.awoken && Alive(mb))
					{
						mb.started = true;
						any = true;
						Messages.Send(mb, "Start");
					}
				}
			}
		}

		private static bool Alive(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.isEnabled && mb.owner != null && !mb.owner.destroyed && mb.owner.activeInHierarchy;
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		// Frames until that much game time has passed.
		public static void Wait(float seconds)
		{
			float end = Time.gameTime + seconds - 0.0001f;
			while (Time.gameTime < end)
			{
				Frame();
			}
		}

		// The newest active scene object so named, or null.
		public static GameObject FindActive(string name)
		{
			GameObject found = null;
			foreach (GameObject go in World.SceneObjects())
			{
				if (go.name == name && go.activeInHierarchy && (found == null || go.order > found.order))
				{
					found = go;
				}
			}
			return found;
		}

		// Clicks the newest active scene object so named: its IClickable, else OnMouseDown then OnMouseUp.
		public static bool Click(string name)
		{
			GameObject target = FindActive(name);
			if (target == null)
			{
				return false;
			}
			foreach (Component c in target.components.ToArray())
			{
				IClickable clickable = c as IClickable;
				if (clickable != null && !c.destroyed)
				{
					try
					{
						clickable.Click();
					}
					catch (Exception e)
					{
						Messages.Log(e);
					}
					return true;
				}
			}
			foreach (string message in new[] { "OnMouseDown", "OnMouseUp" })
			{
				foreach (Component c in target.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && Alive(mb))
					{
						Messages.Send(mb, message);
					}
				}
			}
			return true;
		}

		// The clips the source sounds now: the one it plays and its one-shots.
		public static List<AudioClip> Sounding(AudioSource source)
		{
			return source.Sounding();
		}

		public static void Key(KeyCode key)
		{
			Input.PressKey(key);
		}

		public static void Mouse(Vector3 position, bool down)
		{
			Input.SetMouse(position, down);
		}

		public static void Pause(bool paused)
		{
			World.SendToActive("OnApplicationPause", paused);
		}

		public static void Quit()
		{
			World.SendToActive("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// A fresh world: no objects, coroutines, pending load, input or time; scenes stay registered.
		public static void Reset()
		{
			World.Clear();
			Scheduler.Clear();
			WWW.Forget();
			Input.Reset();
			Resources.ClearCache();
			Time.gameTime = 0f;
			Time.frameDelta = 0f;
			Time.frames = 0;
			Application.levelName = "";
			QuitRequested = false;
			Random.ResetSeed();
			PlayerPrefs.Load();
		}

		public static IEnumerable<GameObject> RootObjects()
		{
			foreach (GameObject go in World.SceneObjects())
			{
				if (go.transform.parentTransform == null)
				{
					yield return go;
				}
			}
		}

		// Takes the object's tree out of the scene: an asset Instantiate can clone.
		public static void MakePrefab(GameObject go)
		{
			if (go.activeInHierarchy)
			{
				foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
				{
					Scheduler.StopAll(mb);
				}
			}
			if (go.transform.parentTransform != null)
			{
				go.transform.parentTransform.children.Remove(go.transform);
				go.transform.parentTransform = null;
			}
			MarkAsset(go);
		}

		private static void MarkAsset(GameObject go)
		{
			go.isAsset = true;
			foreach (Transform child in go.transform.children)
			{
				MarkAsset(child.owner);
			}
		}
	}
}
