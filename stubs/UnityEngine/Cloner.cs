// Stand-in for the Unity player's internals (no public API): Instantiate's deep copy of a GameObject tree with references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (comp != null)
			{
				go = comp.owner;
			}
			if (go == null)
			{
				return original.ShallowCopy();
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(go, null, map);
			copy.name = go.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform))
				{
					CopyFields(from, (Component)pair.Value, map);
				}
			}
			if (place)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			if (copy.activeInHierarchy)
			{
				World.Activate(copy);
			}
			return comp != null ? (Object)map[comp] : copy;
		}

		private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.active = src.active;
			map[src] = dst;
			map[src.transform] = dst.transform;
			Transform t = dst.transform;
			if (parent != null)
			{
				t.parentTransform = parent;
				parent.children.Add(t);
			}
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component cc = World.CreateComponent(dst, c.GetType());
				map[c] = cc;
			}
			foreach (Transform child in src.transform.children)
			{
				if (!child.owner.destroyed)
				{
					CloneTree(child.owner, t, map);
				}
			}
			return dst;
		}

		// The serialized fields from the runtime type down to (not including) the engine's own bases.
		private static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type type = from.GetType(); type != null && !IsEngineBase(type); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(Fields))
				{
					if (IsSerialized(f))
					{
						f.SetValue(to, CloneValue(f.GetValue(from), map));
					}
				}
			}
			Behaviour b = from as Behaviour;
			if (b != null)
			{
				((Behaviour)to).isEnabled = b.isEnabled;
			}
		}

		private static bool IsEngineBase(Type type)
		{
			return type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component) || type == typeof(Object) || type == typeof(object);
		}

		// Unity copies what it serializes: public or [SerializeField] fields of serializable types.
		// Every other field keeps what the clone's constructor left.
		private static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
			{
				return false;
			}
			Type t = f.FieldType;
			if (t.IsArray)
			{
				t = t.GetElementType();
			}
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				t = t.GetGenericArguments()[0];
			}
			if (typeof(Delegate).IsAssignableFrom(t))
			{
				return false;
			}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly
				|| (t.IsDefined(typeof(SerializableAttribute), false) && !IsFramework(t));
		}

		private static object CloneValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
			{
				return null;
			}
			object mapped;
			if (map.TryGetValue(value, out mapped))
			{
				return mapped;
			}
			if (value is Object || value is string)
			{
				return value;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum)
			{
				return value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				if (!t.GetElementType().IsPrimitive)
				{
					for (int i = 0; i < copy.Length; i++)
					{
						copy.SetValue(CloneValue(array.GetValue(i), map), i);
					}
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				map[value] = list;
				foreach (object item in (IList)value)
				{
					list.Add(CloneValue(item, map));
				}
				return list;
			}
			if (t.IsValueType)
			{
				if (!HasReferences(t))
				{
					return value;
				}
				object boxed = RuntimeHelpers.GetUninitializedObject(t);
				CopyPlain(value, boxed, map);
				return boxed;
			}
			// The project's own [Serializable] classes are copied by value, as Unity serializes them.
			if (t.IsDefined(typeof(SerializableAttribute), false) && !IsFramework(t))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				// A plain object reached twice stays shared in the copy, where Unity's
				// serialization gives each reference its own copy.
				map[value] = copy;
				CopyPlain(value, copy, map);
				return copy;
			}
			return value;
		}

		/// <summary>
		/// Every field is copied here, serialized or not, where Unity copies only the serialized
		/// fields of a nested class or struct.
		/// </summary>
		private static void CopyPlain(object from, object to, Dictionary<object, object> map)
		{
			for (Type type = from.GetType(); type != null && type != typeof(object) && type != typeof(ValueType); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(Fields))
				{
					object v = f.GetValue(from);
					if (typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						v = null;
					}
					f.SetValue(to, CloneValue(v, map));
				}
			}
		}

		private static bool HasReferences(Type t)
		{
			return ContainsReferences(t, 0);
		}

		private static bool ContainsReferences(Type t, int depth)
		{
			if (depth > 8)
			{
				return false;
			}
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Type ft = f.FieldType;
				if (!ft.IsValueType || (!ft.IsPrimitive && !ft.IsEnum && ContainsReferences(ft, depth + 1)))
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsFramework(Type t)
		{
			string asm = t.Assembly.GetName().Name;
			return asm.StartsWith("System", StringComparison.Ordinal) || asm == "mscorlib" || asm == "netstandard" || t.Assembly == typeof(Object).Assembly;
		}
	}
}
