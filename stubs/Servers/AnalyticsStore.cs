// Stand-in for the analytics endpoint (http://analytics.example/packet): stores each event as a JSON line and prints a short line for it.
using System;
using System.IO;
using System.Text.Json;

public class AnalyticsStore
{
	private readonly string _path;
	private readonly object _lock = new object();

	public AnalyticsStore(string path)
	{
		_path = path;
	}

	// "/packet" sends a JSON array of events.
	public void Receive(string body)
	{
		using (JsonDocument doc = JsonDocument.Parse(body))
		{
			foreach (JsonElement ev in doc.RootElement.EnumerateArray())
			{
				Store(ev);
			}
		}
	}

	private void Store(JsonElement ev)
	{
		string line = JsonSerializer.Serialize(ev);
		lock (_lock)
		{
			File.AppendAllText(_path, line + "\n");
			Console.WriteLine("analytics: " + Field(ev, "event_id") + " " + Field(ev, "event"));
		}
	}

	private static string Field(JsonElement ev, string name)
	{
		JsonElement value;
		if (ev.ValueKind != JsonValueKind.Object || !ev.TryGetProperty(name, out value))
		{
			return "-";
		}
		return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
	}
}
