using System;

/// <summary>
/// Asks the player to log in. The login button chooses Facebook (the only network the game
/// offers), the exit button cancels. The window closes, then calls back once with the choice,
/// None on cancel.
/// </summary>
public class AuthWindow : GoodiesBaseWindow
{
    public tk2dUIItem LoginButton;

    private Action<SocialNetworkType> _callback;
    private SocialNetworkType _choice = SocialNetworkType.None;

    public void Init(Action<SocialNetworkType> callback)
    {
        _callback = callback;
        OnWindowClosed += OnClosed;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        LoginButton.OnClickUIItem += new Action<tk2dUIItem>(OnLoginClick);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        LoginButton.OnClickUIItem -= new Action<tk2dUIItem>(OnLoginClick);
    }

    private void OnLoginClick(tk2dUIItem obj)
    {
        _choice = SocialNetworkType.Facebook;
        OnWindowClose();
    }

    private void OnClosed()
    {
        _callback(_choice);
    }
}
