using System;

/// <summary>
/// The Info window opened with a close callback. The same view is also used as a plain InfoWindow.
/// </summary>
public class GoodiesInfoWindow : InfoWindow
{
    public void Init(LangElement header, LangElement message, Action onClose)
    {
        Init(header, message);
        if (onClose != null)
        {
            OnWindowClosed += onClose;
        }
    }
}
