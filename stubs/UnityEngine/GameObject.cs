// Stand-in for Unity's UnityEngine.GameObject: a named, activatable holder of components in a hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isAsset;
		internal bool persistent;
		internal long order;
		private readonly Transform ownTransform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			World.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform t = ownTransform;
				while (t != null)
				{
					if (!t.owner.active)
					{
						return false;
					}
					t = t.parentTransform;
				}
				return true;
			}
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			if (isAsset || destroyed)
			{
				return;
			}
			bool now = activeInHierarchy;
			if (!was && now)
			{
				World.Activate(this);
			}
			else if (was && !now)
			{
				World.Deactivate(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = World.CreateComponent(this, componentType);
			if (!isAsset && activeInHierarchy)
			{
				World.Wake(c as MonoBehaviour);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					list.Add(c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		// Like Unity: active objects only, this one first, then its children depth-first.
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy)
			{
				return null;
			}
			Component c = GetComponent(type);
			if (c != null)
			{
				return c;
			}
			foreach (Transform child in ownTransform.children)
			{
				c = child.owner.GetComponentInChildren(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive))
			{
				list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		private void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			list.AddRange(GetComponents(type));
			foreach (Transform child in ownTransform.children)
			{
				child.owner.CollectInChildren(type, includeInactive, list);
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// A message that no script on the object handles is dropped here without a word, while
		/// Unity's SendMessage by default logs a "has no receiver" error.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			object[] args = value == null ? new object[0] : new object[] { value };
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed)
				{
					Messages.Send(mb, methodName, args);
				}
			}
		}

		// The active scene object so named (Unity's "/"-paths are supported), or null.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in World.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (go.name == name)
				{
					return go;
				}
			}
			int slash = name.IndexOf('/');
			if (slash > 0)
			{
				GameObject root = Find(name.Substring(0, slash));
				if (root != null)
				{
					Transform t = root.transform.Find(name.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}
	}
}
