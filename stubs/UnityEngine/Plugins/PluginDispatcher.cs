// Stand-in for a native plug-in's main-thread dispatcher (a persistent manager object per plug-in): runs the plug-in's answers a few frames later.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal class PluginDispatcher : MonoBehaviour
	{
		private static readonly Dictionary<string, PluginDispatcher> dispatchers = new Dictionary<string, PluginDispatcher>();
		private readonly List<Pending> pending = new List<Pending>();

		private class Pending
		{
			public int Frames;
			public Action Answer;
		}

		// The plug-in's manager object is made on first use (again after Engine.Reset forgot it).
		internal static void Later(string plugin, int frames, Action answer)
		{
			PluginDispatcher dispatcher;
			if (!dispatchers.TryGetValue(plugin, out dispatcher) || dispatcher == null || !World.SceneObjects().Contains(dispatcher.gameObject))
			{
				GameObject go = new GameObject(plugin);
				Object.DontDestroyOnLoad(go);
				dispatcher = go.AddComponent<PluginDispatcher>();
				dispatchers[plugin] = dispatcher;
			}
			Pending p = new Pending();
			p.Frames = frames;
			p.Answer = answer;
			dispatcher.pending.Add(p);
		}

		private void Update()
		{
			foreach (Pending p in pending.ToArray())
			{
				p.Frames--;
				if (p.Frames <= 0)
				{
					pending.Remove(p);
					p.Answer();
				}
			}
		}
	}
}
