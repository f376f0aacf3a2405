// Stand-in for Facebook's servers behind the SDK: the social graph read from Facebook/social.json beside the output, and the login session kept in facebook_session.json beside the PlayerPrefs file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using JsonObject;
using UnityEngine;

namespace Facebook.Unity
{
	internal static class SocialGraph
	{
		private static Dictionary<string, object> me;
		private static List<object> friends;
		private static List<object> invitableFriends;

		internal static string MeId
		{
			get { return (string)me["id"]; }
		}

		private static string SessionPath
		{
			get { return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Engine.PlayerPrefsPath)), "facebook_session.json"); }
		}

		internal static void Load()
		{
			string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Facebook", "social.json"));
			text = text.Replace("{port}", string.IsNullOrEmpty(port) ? "8085" : port);
			Dictionary<string, object> graph = (Dictionary<string, object>)Plain(new JSON(text));
			me = (Dictionary<string, object>)graph["me"];
			friends = (List<object>)graph["friends"];
			invitableFriends = (List<object>)graph["invitable_friends"];
		}

		// A Graph API path with an optional "?fields=" list; null and an error for anything else.
		internal static Dictionary<string, object> Query(string query, out string error)
		{
			error = null;
			string path = query;
			string[] fields = null;
			int mark = query.IndexOf('?');
			if (mark >= 0)
			{
				path = query.Substring(0, mark);
				// Every parameter but fields is skipped, so limit or paging cursors change nothing
				// here, unlike the Graph API, which honours them.
				foreach (string pair in query.Substring(mark + 1).Split('&'))
				{
					if (pair.StartsWith("fields="))
					{
						fields = Uri.UnescapeDataString(pair.Substring(7)).Split(',');
					}
				}
			}
			switch (path.Trim('/'))
			{
				case "me":
					return Select(me, fields);
				case "me/friends":
					return List(friends, fields);
				case "me/invitable_friends":
					return List(invitableFriends, fields);
			}
			List<object> known = new List<object>(friends);
			known.Add(me);
			foreach (object node in known)
			{
				Dictionary<string, object> user = (Dictionary<string, object>)node;
				if ((string)user["id"] == path.Trim('/'))
				{
					return Select(user, fields);
				}
			}
			error = "Unknown path components: " + path;
			return null;
		}

		// The asked fields the user has (id always); id and name when none are asked.
		private static Dictionary<string, object> Select(Dictionary<string, object> user, string[] fields)
		{
			if (fields == null)
			{
				fields = new[] { "id", "name" };
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["id"] = user["id"];
			foreach (string field in fields)
			{
				object value;
				if (user.TryGetValue(field.Trim(), out value))
				{
					result[field.Trim()] = value;
				}
			}
			return result;
		}

		private static Dictionary<string, object> List(List<object> users, string[] fields)
		{
			List<object> data = new List<object>();
			foreach (object user in users)
			{
				data.Add(Select((Dictionary<string, object>)user, fields));
			}
			// The list comes back as a single "data" page with no "paging" entry, which the Graph
			// API adds to edge results.
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["data"] = data;
			return result;
		}

		internal static AccessToken ReadSession()
		{
			if (!File.Exists(SessionPath))
			{
				return null;
			}
			Dictionary<string, object> session = (Dictionary<string, object>)Plain(new JSON(File.ReadAllText(SessionPath)));
			return new AccessToken((string)session["access_token"], (string)session["user_id"]);
		}

		internal static void WriteSession(AccessToken token)
		{
			Dictionary<string, string> session = new Dictionary<string, string>();
			session["user_id"] = token.UserId;
			session["access_token"] = token.TokenString;
			File.WriteAllText(SessionPath, JsonSerializer.Serialize(session));
		}

		internal static void DeleteSession()
		{
			File.Delete(SessionPath);
		}

		// JSON as the SDK's MiniJSON gives it: the JSON reader's objects as Dictionary<string, object>, its arrays as List<object>.
		private static object Plain(object value)
		{
			JSON json = value as JSON;
			List<object> list = value as List<object>;
			if (json != null)
			{
				Dictionary<string, object> obj = new Dictionary<string, object>();
				foreach (KeyValuePair<string, object> p in json.fields)
				{
					obj[p.Key] = Plain(p.Value);
				}
				return obj;
			}
			return list != null ? list.ConvertAll(Plain) : value;
		}
	}
}
