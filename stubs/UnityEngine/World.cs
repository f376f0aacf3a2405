// Stand-in for the Unity player's internals (no public API): the scene's objects, activation messages, destroys and scene switches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class World
	{
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Object> pendingDestroy = new List<Object>();
		private static long nextOrder;
		// While above zero, new GameObjects are assets (Resources.Load building a view).
		internal static int assetMode;
		internal static string pendingLevel;
		private static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

		internal static void Register(GameObject go)
		{
			go.order = ++nextOrder;
			if (assetMode > 0)
			{
				go.isAsset = true;
			}
			objects.Add(go);
		}

		// Scene objects (not assets, not destroyed) in creation order, as a snapshot.
		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>(objects.Count);
			foreach (GameObject go in objects)
			{
				if (!go.isAsset && !go.destroyed)
				{
					list.Add(go);
				}
			}
			return list;
		}

		// The oldest active scene object of the type, or the first such component on it; null if none.
		internal static Object FindFirst(Type type)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					return go;
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						return c;
					}
				}
			}
			return null;
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			go.components.Add(c);
			return c;
		}

		// Awake (once) and OnEnable (when enabled) for a behaviour whose object is active.
		internal static void Wake(MonoBehaviour mb)
		{
			if (mb == null || mb.destroyed || mb.owner == null || mb.owner.isAsset)
			{
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Send(mb, "Awake");
			}
			if (mb.isEnabled && !mb.onEnableDone && !mb.destroyed && mb.owner.activeInHierarchy)
			{
				mb.onEnableDone = true;
				Messages.Send(mb, "OnEnable");
			}
		}

		private static void Sleep(MonoBehaviour mb)
		{
			if (mb.onEnableDone)
			{
				mb.onEnableDone = false;
				Messages.Send(mb, "OnDisable");
			}
		}

		// The object just became active in the hierarchy: wake its behaviours and its active children's.
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy || go.destroyed)
				{
					return;
				}
				Wake(c as MonoBehaviour);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.owner.active && go.activeInHierarchy && !child.owner.destroyed)
				{
					Activate(child.owner);
				}
			}
		}

		// The object just became inactive in the hierarchy: OnDisable and coroutines stopped, children too.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Scheduler.StopAll(mb);
					Sleep(mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.owner.active)
				{
					Deactivate(child.owner);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.owner == null || mb.owner.isAsset || mb.destroyed || !mb.owner.activeInHierarchy)
			{
				return;
			}
			if (mb.isEnabled)
			{
				Wake(mb);
			}
			else
			{
				Sleep(mb);
			}
		}

		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset || go.destroyed)
			{
				return;
			}
			bool now = go.activeInHierarchy;
			if (!wasActive && now)
			{
				Activate(go);
			}
			else if (wasActive && !now)
			{
				Deactivate(go);
			}
		}

		internal static void Destroy(Object obj)
		{
			if ((object)obj == null || obj.destroyed || pendingDestroy.Contains(obj))
			{
				return;
			}
			pendingDestroy.Add(obj);
		}

		// Applies the destroys asked for this frame (and those asked by OnDestroy meanwhile).
		internal static void ApplyDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object obj = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
			objects.RemoveAll(g => g.destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Transform tr = obj as Transform;
			// A Transform passed here destroys its whole GameObject, while Unity refuses to
			// destroy a Transform and logs an error instead.
			if (tr != null)
			{
				go = tr.owner;
			}
			if (go != null)
			{
				if (go.activeInHierarchy && !go.isAsset)
				{
					Deactivate(go);
				}
				DestroyTree(go);
				if (go.transform.parentTransform != null)
				{
					go.transform.parentTransform.children.Remove(go.transform);
					go.transform.parentTransform = null;
				}
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Scheduler.StopAll(mb);
					if (mb.owner != null && !mb.owner.isAsset)
					{
						Sleep(mb);
						if (mb.awoken)
						{
							Messages.Send(mb, "OnDestroy");
						}
					}
				}
				if (c.owner != null)
				{
					c.owner.components.Remove(c);
				}
				c.destroyed = true;
				return;
			}
			obj.destroyed = true;
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.owner);
			}
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Scheduler.StopAll(mb);
					if (mb.awoken && !go.isAsset)
					{
						Messages.Send(mb, "OnDestroy");
					}
				}
				c.destroyed = true;
			}
			go.destroyed = true;
		}

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			pendingLevel = name;
			if (op != null)
			{
				pendingOps.Add(op);
			}
		}

		// Unity's scene switch: every object not kept by DontDestroyOnLoad goes, the scene is built,
		// then the kept objects hear OnLevelWasLoaded.
		internal static void LoadNow(string name)
		{
			pendingLevel = null;
			Action build;
			int index;
			if (!Engine.TryGetScene(name, out build, out index))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			List<GameObject> kept = new List<GameObject>();
			foreach (GameObject go in SceneObjects())
			{
				if (go.transform.parentTransform != null)
				{
					continue;
				}
				if (go.persistent)
				{
					kept.Add(go);
				}
				else
				{
					DestroyNow(go);
				}
			}
			ApplyDestroys();
			Application.levelName = name;
			try
			{
				build();
			}
			catch (Exception e)
			{
				Messages.Log(e);
			}
			foreach (GameObject go in kept)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
				{
					if (mb.isEnabled && !mb.destroyed)
					{
						Messages.Send(mb, "OnLevelWasLoaded", index);
					}
				}
			}
			foreach (AsyncOperation op in pendingOps)
			{
				op.done = true;
			}
			pendingOps.Clear();
		}

		// Each active, enabled behaviour of the scene in creation order (a snapshot).
		internal static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.isEnabled && !mb.destroyed)
					{
						list.Add(mb);
					}
				}
			}
			return list;
		}

		internal static void SendToActive(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours())
			{
				if (!mb.destroyed && mb.isEnabled && mb.owner.activeInHierarchy)
				{
					Messages.Send(mb, message, args);
				}
			}
		}

		internal static void Clear()
		{
			objects.Clear();
			pendingDestroy.Clear();
			pendingOps.Clear();
			pendingLevel = null;
			assetMode = 0;
		}
	}
}
