/// <summary>
/// Holds settings for the custom analytics worker; its constructor reads only App.
/// </summary>
public class CustomWorkerAnalyticsInitData
{
    public string App;
    public string SingleUrl;
    public string PackageUrl;
    public int MaxPackageSize;
    public int SessionDuration;
}
