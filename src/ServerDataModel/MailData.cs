using JsonObject;

namespace ServerDataModel
{
	/// <summary>
	/// The user's mail box as the server sends it: { "mail": [ item, … ] }.
	/// </summary>
	public class MailData
	{
		public MailPrize[] mail;

		public MailData()
		{
			mail = new MailPrize[0];
		}

		public void ReadFromJsonObject(JSON json)
		{
			JSON[] items = json.ToArray<JSON>("mail");
			mail = new MailPrize[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				mail[i] = new MailPrize();
				mail[i].ReadFromJsonObject(items[i]);
			}
		}
	}
}
