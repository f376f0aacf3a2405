using System;

/// <summary>
/// Asks the player to log in. The login button chooses Facebook (the only network the game
/// offers), the exit button cancels. The window closes, then calls back once with the choice,
/// None on cancel.
/// </summary>
public class AuthWindow : BaseWindow
{
	public tk2dUIItem LoginButton;
	public tk2dUIItem exitButton;

	private Action<SocialNetworkType> _callback;
	private SocialNetworkType _choice = SocialNetworkType.None;

	public void Init(Action<SocialNetworkType> callback)
	{
		_callback = callback;
		OnWindowClosed += OnClosed;
	}

	private void OnEnable()
	{
		LoginButton.OnClickUIItem += new Action<tk2dUIItem>(OnLoginClick);
		exitButton.OnClickUIItem += new Action<tk2dUIItem>(OnExitClick);
	}

	private void OnDisable()
	{
		LoginButton.OnClickUIItem -= new Action<tk2dUIItem>(OnLoginClick);
		exitButton.OnClickUIItem -= new Action<tk2dUIItem>(OnExitClick);
	}

	private void OnLoginClick(tk2dUIItem obj)
	{
		_choice = SocialNetworkType.Facebook;
		OnWindowClose();
	}

	private void OnExitClick(tk2dUIItem obj)
	{
		OnWindowClose();
	}

	private void OnClosed()
	{
		_callback(_choice);
	}
}
