// Stand-in for the Amfphp game server in JSON mode: UserService (progress, friends, mail, coin takes, kept per network and uid) and EditorService.getWorldData.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

public class GameServer
{
	private const int CheckpointsPerSeason = 12;

	private class Checkpoint
	{
		public int point;
		public int play_count;
		public bool win;
	}

	private class MailItem
	{
		public int id;
		public string type;
		public string from;
		public int count;
		public string time;
	}

	private class User
	{
		public string user_key;
		public Dictionary<int, Dictionary<int, Checkpoint>> seasons = new Dictionary<int, Dictionary<int, Checkpoint>>();
		public List<MailItem> mail = new List<MailItem>();
	}

	private readonly Dictionary<string, Dictionary<string, User>> _users = new Dictionary<string, Dictionary<string, User>>();
	private readonly HashSet<string> _coinTakes = new HashSet<string>();
	private readonly string _levelsPath;
	private readonly object _lock = new object();
	private int _mailId;
	private int _keyCounter;

	// seed.json: {"users":[{"net","uid","seasons":[{"season_id","checkpoints":[...]}]}], "mail":[{"net","to","type","from","count"}]}
	public GameServer(string seedPath, string levelsPath)
	{
		_levelsPath = levelsPath;
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(seedPath)))
		{
			foreach (JsonElement u in doc.RootElement.GetProperty("users").EnumerateArray())
			{
				Merge(GetUser(Str(u.GetProperty("net")), Str(u.GetProperty("uid"))), u.GetProperty("seasons"));
			}
			foreach (JsonElement m in doc.RootElement.GetProperty("mail").EnumerateArray())
			{
				AddMail(GetUser(Str(m.GetProperty("net")), Str(m.GetProperty("to"))), Str(m.GetProperty("type")), Str(m.GetProperty("from")), Int(m.GetProperty("count")));
			}
		}
	}

	// Body {"serviceName","methodName","parameters":[p0..., "<uid>", "<key>/<userKey>"]}; returns the method's return value as JSON.
	public string Call(string net, string body)
	{
		using (JsonDocument doc = JsonDocument.Parse(body))
		{
			JsonElement root = doc.RootElement;
			string service = root.GetProperty("serviceName").GetString();
			string method = root.GetProperty("methodName").GetString();
			JsonElement[] p = root.GetProperty("parameters").EnumerateArray().ToArray();
			if (service == "EditorService" && method == "getWorldData")
			{
				return File.ReadAllText(_levelsPath);
			}
			if (service != "UserService")
			{
				throw new InvalidOperationException("unknown service " + service);
			}

			string uid = Str(p[p.Length - 2]);
			lock (_lock)
			{
				User user = GetUser(net, uid);
				switch (method)
				{
					case "getUserVars":
						return new JsonObject { ["user_key"] = user.user_key, ["user"] = UserJson(user) }.ToJsonString();
					case "refreshSeasonUser":
						Merge(user, p[0]);
						return UserJson(user).ToJsonString();
					case "getFriends":
						return Friends(net, uid, p[0]);
					case "getFriendsLevelTop":
						return LevelTop(net, Int(p[1]), Int(p[0]), p[2]);
					case "getLifeAddFriend":
						foreach (string friend in Ids(p[0]))
						{
							AddMail(GetUser(net, friend), "life_request", uid, 1);
						}
						return Result(true);
					case "getMailItemUser":
						return Result(TakeMail(net, uid, user, Int(p[0])));
					case "setFriendCoinsM":
						foreach (string friend in Ids(p[0]))
						{
							_coinTakes.Add(CoinKey(net, uid, friend));
						}
						return Result(true);
				}
			}
			throw new InvalidOperationException("unknown method " + method);
		}
	}

	private User GetUser(string net, string uid)
	{
		Dictionary<string, User> users;
		if (!_users.TryGetValue(net, out users))
		{
			_users[net] = users = new Dictionary<string, User>();
		}
		User user;
		if (!users.TryGetValue(uid, out user))
		{
			users[uid] = user = new User { user_key = "key" + (++_keyCounter) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) };
		}
		return user;
	}

	private bool Known(string net, string uid)
	{
		return _users.ContainsKey(net) && _users[net].ContainsKey(uid);
	}

	// Keeps the best of both: max point, max play_count, win if ever won.
	private static void Merge(User user, JsonElement seasons)
	{
		int seasonIndex = 0;
		foreach (JsonElement s in seasons.EnumerateArray())
		{
			seasonIndex++;
			JsonElement value;
			int seasonId = s.TryGetProperty("season_id", out value) ? Int(value) : seasonIndex;
			Dictionary<int, Checkpoint> stored;
			if (!user.seasons.TryGetValue(seasonId, out stored))
			{
				user.seasons[seasonId] = stored = new Dictionary<int, Checkpoint>();
			}
			int index = 0;
			foreach (JsonElement c in s.GetProperty("checkpoints").EnumerateArray())
			{
				index++;
				int number = c.TryGetProperty("checkpoint_number", out value) ? Int(value) : index;
				Checkpoint cp;
				if (!stored.TryGetValue(number, out cp))
				{
					stored[number] = cp = new Checkpoint();
				}
				if (c.TryGetProperty("point", out value))
				{
					cp.point = Math.Max(cp.point, Int(value));
				}
				if (c.TryGetProperty("play_count", out value))
				{
					cp.play_count = Math.Max(cp.play_count, Int(value));
				}
				if (c.TryGetProperty("win", out value))
				{
					cp.win = cp.win || Bool(value);
				}
			}
		}
	}

	// Every season from 1 to the highest stored, each with checkpoints 1..12.
	private static JsonArray SeasonsJson(User user)
	{
		var seasons = new JsonArray();
		int last = user.seasons.Count == 0 ? 0 : user.seasons.Keys.Max();
		for (int s = 1; s <= last; s++)
		{
			Dictionary<int, Checkpoint> stored;
			user.seasons.TryGetValue(s, out stored);
			var checkpoints = new JsonArray();
			for (int n = 1; n <= CheckpointsPerSeason; n++)
			{
				Checkpoint cp = null;
				if (stored == null || !stored.TryGetValue(n, out cp))
				{
					cp = new Checkpoint();
				}
				checkpoints.Add(new JsonObject
				{
					["checkpoint_id"] = n + (s - 1) * CheckpointsPerSeason,
					["checkpoint_number"] = n,
					["play_count"] = cp.play_count,
					["point"] = cp.point,
					["win"] = cp.win
				});
			}
			seasons.Add(new JsonObject { ["season_id"] = s, ["checkpoints"] = checkpoints });
		}
		return seasons;
	}

	private static JsonObject UserJson(User user)
	{
		var mail = new JsonArray();
		foreach (MailItem m in user.mail)
		{
			mail.Add(new JsonObject { ["id"] = m.id, ["type"] = m.type, ["from"] = m.from, ["count"] = m.count, ["time"] = m.time });
		}
		return new JsonObject { ["result"] = true, ["seasons"] = SeasonsJson(user), ["mail"] = new JsonObject { ["mail"] = mail } };
	}

	// The requested friends the server knows, with their progress and whether uid took their coins today.
	private string Friends(string net, string uid, JsonElement ids)
	{
		var friends = new JsonArray();
		foreach (string friend in Ids(ids))
		{
			if (!Known(net, friend))
			{
				continue;
			}
			friends.Add(new JsonObject
			{
				["user_uid"] = friend,
				["isCoinsDayM"] = _coinTakes.Contains(CoinKey(net, uid, friend)),
				["seasons"] = SeasonsJson(_users[net][friend])
			});
		}
		return new JsonObject { ["friends"] = friends }.ToJsonString();
	}

	// Season and level are 1-based; known friends sorted by their points on that level, best first.
	private string LevelTop(string net, int season, int level, JsonElement ids)
	{
		var top = new List<KeyValuePair<string, int>>();
		foreach (string friend in Ids(ids))
		{
			if (!Known(net, friend))
			{
				continue;
			}
			Dictionary<int, Checkpoint> stored;
			Checkpoint cp;
			int point = _users[net][friend].seasons.TryGetValue(season, out stored) && stored.TryGetValue(level, out cp) ? cp.point : 0;
			top.Add(new KeyValuePair<string, int>(friend, point));
		}
		var friends = new JsonArray();
		foreach (KeyValuePair<string, int> entry in top.OrderByDescending(e => e.Value))
		{
			friends.Add(new JsonObject { ["user_uid"] = entry.Key, ["point"] = entry.Value });
		}
		return new JsonObject { ["friends"] = friends }.ToJsonString();
	}

	private void AddMail(User to, string type, string from, int count)
	{
		to.mail.Add(new MailItem { id = ++_mailId, type = type, from = from, count = count, time = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) });
	}

	// Consumes the item; answering a life request sends a life back to the one who asked.
	private bool TakeMail(string net, string uid, User user, int id)
	{
		MailItem item = user.mail.FirstOrDefault(m => m.id == id);
		if (item == null)
		{
			return false;
		}
		user.mail.Remove(item);
		if (item.type == "life_request")
		{
			AddMail(GetUser(net, item.from), "life", uid, item.count);
		}
		return true;
	}

	private static string CoinKey(string net, string uid, string friend)
	{
		return net + "|" + uid + "|" + friend + "|" + DateTime.UtcNow.ToString("yyyy-MM-dd");
	}

	private static string Result(bool result)
	{
		return new JsonObject { ["result"] = result }.ToJsonString();
	}

	// Ids may come as numbers ([101,102]) or strings (["101"]).
	private static IEnumerable<string> Ids(JsonElement ids)
	{
		return ids.EnumerateArray().Select(Str).ToList();
	}

	private static string Str(JsonElement e)
	{
		return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
	}

	private static int Int(JsonElement e)
	{
		return e.ValueKind == JsonValueKind.String ? int.Parse(e.GetString()) : (int)e.GetDouble();
	}

	private static bool Bool(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.True:
				return true;
			case JsonValueKind.Number:
				return e.GetDouble() != 0;
			case JsonValueKind.String:
				return e.GetString() == "1" || e.GetString().Equals("true", StringComparison.OrdinalIgnoreCase);
			default:
				return false;
		}
	}
}
