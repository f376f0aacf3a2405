// Stand-in for Unity's UnityEngine.Resources: loads from Engine.ResourcesPath: views (.prefab.json) as GameObject
// assets, text files as TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly string[] ViewExtensions = { ".prefab.json" };
		private static readonly string[] TextExtensions = { ".txt", ".json" };
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// The asset at the path (no extension) of a kind the type accepts, or null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + "|" + path;
			Object found;
			if (cache.TryGetValue(key, out found) && found)
			{
				return found;
			}
			found = null;
			// Only .prefab.json view files are found as GameObject assets and .txt or .json files
			// as TextAsset, so a request for any other asset type, such as a texture or an audio
			// clip that Unity could load, gives null here.
			if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
			{
				string file = FindFile(path, ViewExtensions);
				if (file != null)
				{
					found = LoadView(file);
				}
			}
			if (found == null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(path, TextExtensions);
				if (file != null)
				{
					found = new TextAsset(File.ReadAllBytes(file));
				}
			}
			if (found != null)
			{
				// A view's root keeps the name from its file's name field, or GameObject if that
				// is absent, not the file name that Unity gives a prefab asset.
				if (!(found is GameObject))
				{
					found.name = Path.GetFileName(path);
				}
				cache[key] = found;
			}
			return found;
		}

		/// <summary>
		/// Returns an operation already marked done and frees nothing, whereas Unity unloads the
		/// assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}

		internal static void ClearCache()
		{
			cache.Clear();
		}

		// The file for the path with one of the extensions.
		private static string FindFile(string path, string[] extensions)
		{
			foreach (string ext in extensions)
			{
				string exact = Path.Combine(Engine.ResourcesPath, path + ext);
				if (File.Exists(exact))
				{
					return exact;
				}
			}
			return null;
		}

		// Builds the view as an asset (no messages); Instantiate puts a copy in the scene.
		private static GameObject LoadView(string file)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				World.assetMode++;
				try
				{
					List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
					GameObject root = BuildObject(doc.RootElement, null, pending);
					foreach (KeyValuePair<Component, JsonElement> p in pending)
					{
						SetFields(p.Key, p.Value, root);
					}
					return root;
				}
				finally
				{
					World.assetMode--;
				}
			}
		}

		private static GameObject BuildObject(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
			if (e.TryGetProperty("active", out v))
			{
				go.active = v.GetBoolean();
			}
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			if (e.TryGetProperty("position", out v))
			{
				go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
			}
			if (e.TryGetProperty("components", out v))
			{
				foreach (JsonElement ce in v.EnumerateArray())
				{
					string typeName = ce.GetProperty("type").GetString();
					Type t = FindType(typeName);
					if (t == null || !typeof(Component).IsAssignableFrom(t))
					{
						Debug.LogError("Resources: no component type " + typeName);
						continue;
					}
					Component c = t == typeof(Transform) ? go.transform : go.AddComponent(t);
					JsonElement fields;
					if (ce.TryGetProperty("fields", out fields))
					{
						pending.Add(new KeyValuePair<Component, JsonElement>(c, fields));
					}
				}
			}
			if (e.TryGetProperty("children", out v))
			{
				foreach (JsonElement child in v.EnumerateArray())
				{
					BuildObject(child, go.transform, pending);
				}
			}
			return go;
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found))
			{
				return found;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name);
				if (found != null)
				{
					break;
				}
			}
			types[name] = found;
			return found;
		}

		private static void SetFields(object target, JsonElement fields, GameObject root)
		{
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				Type memberType;
				Action<object> set = Setter(target, p.Name, out memberType);
				if (set == null)
				{
					Debug.LogError("Resources: " + target.GetType().Name + " has no field " + p.Name);
					continue;
				}
				set(Convert(p.Value, memberType, root));
			}
		}

		private static Action<object> Setter(object target, string name, out Type memberType)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, flags);
				if (f != null)
				{
					memberType = f.FieldType;
					return value => f.SetValue(target, value);
				}
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanWrite)
				{
					memberType = p.PropertyType;
					return value => p.SetValue(target, value);
				}
			}
			memberType = null;
			return null;
		}

		private static object Convert(JsonElement v, Type type, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(string))
			{
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			}
			if (type == typeof(bool))
			{
				return v.GetBoolean();
			}
			if (type.IsEnum)
			{
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
			}
			if (type == typeof(Vector2))
			{
				float[] n = Numbers(v);
				return new Vector2(n[0], n[1]);
			}
			if (type == typeof(Vector3))
			{
				float[] n = Numbers(v);
				return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
			}
			if (type == typeof(Color))
			{
				float[] n = Numbers(v);
				return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				Transform t = v.GetString() == "" ? root.transform : root.transform.Find(v.GetString());
				if (t == null)
				{
					Debug.LogError("Resources: no object at " + v.GetString() + " in view " + root.name);
					return null;
				}
				return type == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(type);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return Load(v.GetString(), type);
			}
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				Array a = Array.CreateInstance(et, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray())
				{
					a.SetValue(Convert(item, et, root), i++);
				}
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in v.EnumerateArray())
				{
					list.Add(Convert(item, type.GetGenericArguments()[0], root));
				}
				return list;
			}
			object obj = Activator.CreateInstance(type, true);
			SetFields(obj, v, root);
			return obj;
		}

		private static float[] Numbers(JsonElement v)
		{
			List<float> list = new List<float>();
			foreach (JsonElement n in v.EnumerateArray())
			{
				list.Add((float)n.GetDouble());
			}
			return list.ToArray();
		}
	}
}
