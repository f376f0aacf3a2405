/*
 * Installs an event tracker configuration, built from the init data's App name, on the shared
 * EventTracker instance. SendObject then serializes each analytics object to JSON and hands the
 * string to that instance.
 */
using UnityEngine;

public class CustomAnalyticsWorker : IAnalyticsWorker
{
    public CustomAnalyticsWorker(CustomWorkerAnalyticsInitData data)
    {
        MobileEventTracker.Configuration configuration = new MobileEventTracker.Configuration(data.App, "1.0", 0, 10, true,  "http://analytics.example/packet", "http://analytics.example/in", false);
        configuration.PacketUrl = "http://analytics.example/packet";
        configuration.SingleUrl = "http://analytics.example/in";
        configuration.SessionDuration = 10;
        configuration.MaxPackageSize = 10;
        configuration.UseSyncWebRequests = false;
        configuration.IsDebug = false;
        // The configuration goes on the shared EventTracker instance, not on this worker.
        EventTracker.Instance.Configuration = configuration;
    }

    public void SendObject(IAnalycicsObject @object)
    {
        string json = @object.ToJsonString();
        EventTracker.Instance.Send(json);
    }

}
