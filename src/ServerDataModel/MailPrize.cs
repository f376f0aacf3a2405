using JsonObject;

namespace ServerDataModel
{
	/// <summary>
	/// One mail item: a life sent by a friend or a friend asking for one, as type names it. id is
	/// the server's mail id; from the sender's uid; time when it was sent, "yyyy.MM.dd HH:mm:ss".
	/// </summary>
	public class MailPrize
	{
		public int id;
		public string type;
		public string from;
		public int count;
		public string time;

		public MailPrize()
		{
			type = string.Empty;
			from = string.Empty;
			time = string.Empty;
		}

		public void ReadFromJsonObject(JSON json)
		{
			id = json.ToInt("id");
			type = json.ToString("type");
			from = json.ToString("from");
			count = json.ToInt("count");
			time = json.ToString("time");
		}

		public JSON ToJsonObject()
		{
			JSON json = new JSON();
			json.fields.Add("id", id);
			json.fields.Add("type", type);
			json.fields.Add("from", from);
			json.fields.Add("count", count);
			json.fields.Add("time", time);
			return json;
		}
	}
}
