using JsonObject;

namespace ServerDataModel
{
	/// <summary>
	/// One level's progress on the server. checkpoint_id counts levels across seasons (12 a season),
	/// checkpoint_number is the level within its season, both from 1.
	/// </summary>
	public class CheckpointData
	{
		public int checkpoint_id;
		public int checkpoint_number;
		public int play_count;
		public int point;
		public bool win;

		public void ReadFromJsonObject(JSON json)
		{
			checkpoint_id = json.ToInt("checkpoint_id");
			checkpoint_number = json.ToInt("checkpoint_number");
			play_count = json.ToInt("play_count");
			point = json.ToInt("point");
			win = json.ToBoolean("win");
		}

		public JSON ToJsonObject()
		{
			JSON json = new JSON();
			json.fields.Add("checkpoint_id", checkpoint_id);
			json.fields.Add("checkpoint_number", checkpoint_number);
			json.fields.Add("play_count", play_count);
			json.fields.Add("point", point);
			json.fields.Add("win", win);
			return json;
		}
	}
}
