// Stand-in for Unity's UnityEngine.Object: identity, "destroyed equals null", Destroy, Instantiate, Find*.
using System;

namespace UnityEngine
{
	public class Object
	{
		private static int nextId;

		internal int instanceId;
		internal bool destroyed;
		private string objectName;

		public Object()
		{
			instanceId = ++nextId;
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString()
		{
			return (name ?? "") + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		private static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// Takes effect at the end of the frame; calling it again is harmless.
		public static void Destroy(Object obj)
		{
			World.Destroy(obj);
		}

		/// <summary>
		/// Unity warns and ignores an object that is not a root or on one; here any GameObject,
		/// child or not, is marked.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null)
			{
				go = c.gameObject;
			}
			if (go != null)
			{
				go.persistent = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		public static Object FindObjectOfType(Type type)
		{
			return World.FindFirst(type);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		// Lets the cloner copy plain assets (textures, materials...).
		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = ++nextId;
			copy.destroyed = false;
			return copy;
		}
	}
}
