namespace MobileEventTracker
{
	/// <summary>
	/// Where and how EventTracker sends: each event to SingleUrl, or, when MaxPackageSize is above
	/// one, packets of up to MaxPackageSize events to PacketUrl, a packet going at the latest
	/// SessionDuration seconds after its first event.
	/// </summary>
	public class Configuration
	{
		public string App { get; set; }
		public string AppVersion { get; set; }
		public int SessionDuration { get; set; }
		public int MaxPackageSize { get; set; }
		public bool UseSyncWebRequests { get; set; }
		public string PacketUrl { get; set; }
		public string SingleUrl { get; set; }
		public bool IsDebug { get; set; }

		public Configuration(string app, string appVersion, int sessionDuration, int maxPackageSize, bool useSyncWebRequests, string packetUrl, string singleUrl, bool isDebug)
		{
			App = app;
			AppVersion = appVersion;
			SessionDuration = sessionDuration;
			MaxPackageSize = maxPackageSize;
			UseSyncWebRequests = useSyncWebRequests;
			PacketUrl = packetUrl;
			SingleUrl = singleUrl;
			IsDebug = isDebug;
		}
	}
}
