namespace MobileEventTracker
{
	/// <summary>
	/// Where and how EventTracker sends: packets of up to MaxPackageSize events to PacketUrl, a
	/// packet going at the latest SessionDuration seconds after its first event. The app and its
	/// version, SingleUrl and IsDebug are given by the caller but not used.
	/// </summary>
	public class Configuration
	{
		public int SessionDuration { get; set; }
		public int MaxPackageSize { get; set; }
		public bool UseSyncWebRequests { get; set; }
		public string PacketUrl { get; set; }
		public string SingleUrl { get; set; }
		public bool IsDebug { get; set; }

		public Configuration(string app, string appVersion, int sessionDuration, int maxPackageSize, bool useSyncWebRequests, string packetUrl, string singleUrl, bool isDebug)
		{
			SessionDuration = sessionDuration;
			MaxPackageSize = maxPackageSize;
			UseSyncWebRequests = useSyncWebRequests;
			PacketUrl = packetUrl;
			SingleUrl = singleUrl;
			IsDebug = isDebug;
		}
	}
}
