// Stand-in for Unity's UnityEngine.PlayerPrefs: key/value settings kept in a JSON file (Engine.PlayerPrefsPath), written on Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;

		private static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					Load();
				}
				return values;
			}
		}

		// File form: { "key": "string" | integer }.
		internal static void Load()
		{
			values = new Dictionary<string, object>();
			string path = Engine.PlayerPrefsPath;
			if (!File.Exists(path))
			{
				return;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					int i;
					// Only strings and 32-bit integers are read back, and other numbers and other
					// kinds of value are dropped; Unity's PlayerPrefs also stores floats.
					if (p.Value.ValueKind == JsonValueKind.String)
					{
						values[p.Name] = p.Value.GetString();
					}
					else if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out i))
					{
						values[p.Name] = i;
					}
				}
			}
		}

		/// <summary>
		/// Writes every key to a JSON file at Engine.PlayerPrefsPath, creating its folder if
		/// needed; Unity on Windows keeps these keys in the registry instead.
		/// </summary>
		public static void Save()
		{
			string path = Engine.PlayerPrefsPath;
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> kv in Values)
					{
						if (kv.Value is string)
						{
							w.WriteString(kv.Key, (string)kv.Value);
						}
						else
						{
							w.WriteNumber(kv.Key, (int)kv.Value);
						}
					}
					w.WriteEndObject();
				}
				File.WriteAllBytes(path, ms.ToArray());
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}
	}
}
