using JsonObject;

namespace ServerDataModel
{
	/// <summary>
	/// One season's progress on the server: season_id from 1, its checkpoints in level order.
	/// </summary>
	public class SeasonData
	{
		public int season_id;
		public CheckpointData[] checkpoints;

		public SeasonData()
		{
			checkpoints = new CheckpointData[0];
		}

		/// <summary>
		/// Reads a season as the server sends it, the user's own or a friend's (which may carry
		/// only some checkpoint fields); absent fields take their defaults.
		/// </summary>
		public void ReadFromOptimizedJsonObject(JSON json)
		{
			season_id = json.ToInt("season_id");
			JSON[] items = json.ToArray<JSON>("checkpoints");
			checkpoints = new CheckpointData[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				checkpoints[i] = new CheckpointData();
				checkpoints[i].ReadFromJsonObject(items[i]);
			}
		}

		public JSON ToJsonObject()
		{
			JSON[] items = new JSON[checkpoints.Length];
			for (int i = 0; i < checkpoints.Length; i++)
			{
				items[i] = checkpoints[i].ToJsonObject();
			}
			JSON json = new JSON();
			json.fields.Add("season_id", season_id);
			json.fields.Add("checkpoints", items);
			return json;
		}
	}
}
