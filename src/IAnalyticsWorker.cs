/// <summary>
/// Delivers analytics events to one destination.
/// </summary>
public interface IAnalyticsWorker
{
	void SendObject(IAnalycicsObject obj);
}
