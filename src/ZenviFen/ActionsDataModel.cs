using System;
using System.Collections.Generic;
using JsonObject;

namespace ZenviFen
{
	/// <summary>
	/// Saved state of ActionsController: when each offer was last shown ("yyyy.MM.dd HH:mm:ss"),
	/// keyed in JSON by the ActionType name. An offer never shown has no entry.
	/// </summary>
	public class ActionsDataModel
	{
		private const string TIME_KEY = "time";

		private Dictionary<ActionType, string> _lastShowTimes = new Dictionary<ActionType, string>();

		public string GetLastShowTime(ActionType type)
		{
			string time;
			if (_lastShowTimes.TryGetValue(type, out time))
			{
				return time;
			}
			return string.Empty;
		}

		public void SetLastShowTime(ActionType type, string time)
		{
			_lastShowTimes[type] = time;
		}

		public void ReadFromJson(JSON json)
		{
			_lastShowTimes.Clear();
			foreach (ActionType type in Enum.GetValues(typeof(ActionType)))
			{
				string key = type.ToString();
				if (json.fields.ContainsKey(key))
				{
					JSON action = json.ToJSON(key);
					if (action != null)
					{
						_lastShowTimes[type] = action.ToString(TIME_KEY);
					}
				}
			}
		}

		public JSON ToJsonObject()
		{
			JSON json = new JSON();
			foreach (KeyValuePair<ActionType, string> pair in _lastShowTimes)
			{
				JSON action = new JSON();
				action.fields.Add(TIME_KEY, pair.Value);
				json.fields.Add(pair.Key.ToString(), action);
			}
			return json;
		}
	}
}
