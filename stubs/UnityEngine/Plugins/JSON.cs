// Stand-in for the JsonObject.JSON plug-in: a JSON object as a dictionary; parses with System.Text.Json, writes compact invariant-culture JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace JsonObject
{
	public class JSON
	{
		// Parsed values: nested object JSON, array List<object>, integer long, other number double, string, bool, null.
		public Dictionary<string, object> fields = new Dictionary<string, object>();

		public JSON()
		{
		}

		// Text that is empty or not a JSON object gives an empty object.
		public JSON(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			try
			{
				JsonDocumentOptions options = new JsonDocumentOptions();
				options.AllowTrailingCommas = true;
				options.CommentHandling = JsonCommentHandling.Skip;
				using (JsonDocument doc = JsonDocument.Parse(text, options))
				{
					if (doc.RootElement.ValueKind == JsonValueKind.Object)
					{
						ReadObject(doc.RootElement, this);
					}
				}
			}
			catch (Exception)
			{
				fields = new Dictionary<string, object>();
			}
		}

		private static void ReadObject(JsonElement element, JSON target)
		{
			foreach (JsonProperty p in element.EnumerateObject())
			{
				target.fields[p.Name] = ReadValue(p.Value);
			}
		}

		private static object ReadValue(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSON o = new JSON();
					ReadObject(e, o);
					return o;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(ReadValue(item));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
					{
						return l;
					}
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public string serialized
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				WriteObject(sb, fields);
				return sb.ToString();
			}
		}

		public int ToInt(string key)
		{
			object v;
			return fields.TryGetValue(key, out v) ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : 0;
		}

		public float ToFloat(string key)
		{
			object v;
			return fields.TryGetValue(key, out v) ? Convert.ToSingle(v, CultureInfo.InvariantCulture) : 0f;
		}

		public bool ToBoolean(string key)
		{
			object v;
			return fields.TryGetValue(key, out v) && Convert.ToBoolean(v, CultureInfo.InvariantCulture);
		}

		public string ToString(string key)
		{
			object v;
			return fields.TryGetValue(key, out v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : "";
		}

		// An absent key gets a new empty object; an explicit null stays null.
		public JSON ToJSON(string key)
		{
			object v;
			if (!fields.TryGetValue(key, out v))
			{
				JSON added = new JSON();
				fields[key] = added;
				return added;
			}
			return v as JSON;
		}

		// An absent key or a value that is not an array gives an empty array; an element of another kind gives default(T).
		public T[] ToArray<T>(string key)
		{
			object v;
			IList list = null;
			if (fields.TryGetValue(key, out v))
			{
				list = v as IList;
			}
			if (list == null)
			{
				return new T[0];
			}
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				object item = list[i];
				if (item is T)
				{
					result[i] = (T)item;
				}
				else if (item is IConvertible && (typeof(T).IsValueType || typeof(T) == typeof(string)))
				{
					result[i] = (T)Convert.ChangeType(item, typeof(T), CultureInfo.InvariantCulture);
				}
			}
			return result;
		}

		private static void WriteObject(StringBuilder sb, IDictionary dict)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in dict)
			{
				if (!first)
				{
					sb.Append(',');
				}
				first = false;
				WriteString(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				sb.Append(':');
				WriteValue(sb, entry.Value);
			}
			sb.Append('}');
		}

		private static void WriteValue(StringBuilder sb, object value)
		{
			if (value == null)
			{
				sb.Append("null");
			}
			else if (value is string)
			{
				WriteString(sb, (string)value);
			}
			else if (value is bool)
			{
				sb.Append((bool)value ? "true" : "false");
			}
			else if (value is JSON)
			{
				WriteObject(sb, ((JSON)value).fields);
			}
			else if (value is float || value is double || value is decimal)
			{
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (double.IsNaN(d) || double.IsInfinity(d))
				{
					sb.Append('0');
				}
				else
				{
					sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
				}
			}
			else if (value is Enum)
			{
				sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is IConvertible && IsInteger(value))
			{
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else if (value is IDictionary)
			{
				WriteObject(sb, (IDictionary)value);
			}
			else if (value is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first)
					{
						sb.Append(',');
					}
					first = false;
					WriteValue(sb, item);
				}
				sb.Append(']');
			}
			else
			{
				WriteString(sb, Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		private static bool IsInteger(object value)
		{
			return value is int || value is long || value is short || value is byte || value is sbyte
				|| value is uint || value is ulong || value is ushort;
		}

		private static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < 0x20)
						{
							sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}
	}
}
