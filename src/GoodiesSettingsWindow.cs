/*
 * Clicks flip a saved option or start a sign-in or sign-out through the app's SocialWorker, and
 * RefreshGraphics then redraws the lines and buttons from UserDataHolder.Options and
 * SocialWorker.IsLogined rather than from state kept in this class. Handlers are attached in
 * OnEnable and detached in OnDisable, so a disabled window reacts to no clicks.
 */
using System;
using UnityEngine;

/// <summary>
/// Settings: music and sound switches (a struck-out line shows a switch that is off), sign-in
/// with Facebook or sign-out, and the help window. The menu re-syncs its sign-in buttons when this
/// window closes.
/// </summary>
public class GoodiesSettingsWindow : GoodiesBaseWindow
{
    public tk2dUIItem MusicButton;
    public tk2dUIItem SoundButton;
    public GameObject MusicLine;
    public GameObject SoundLine;
    public tk2dUIItem LoginButton;
    public tk2dUIItem LogoutButton;
    public tk2dUIItem HelpButton;

    private void Start()
    {
        RefreshGraphics();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        MusicButton.OnClickUIItem += new Action<tk2dUIItem>(OnMusicClick);
        SoundButton.OnClickUIItem += new Action<tk2dUIItem>(OnSoundClick);
        LoginButton.OnClickUIItem += new Action<tk2dUIItem>(OnLoginClick);
        LogoutButton.OnClickUIItem += new Action<tk2dUIItem>(OnLogoutClick);
        HelpButton.OnClickUIItem += new Action<tk2dUIItem>(OnHelpClick);
        // Redrawn on each enable, so options or a sign-in changed while the window was hidden show
        // correctly.
        RefreshGraphics();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Removal works with a new Action because delegates over the same method and target
        // compare equal, so this drops the one added in OnEnable.
        MusicButton.OnClickUIItem -= new Action<tk2dUIItem>(OnMusicClick);
        SoundButton.OnClickUIItem -= new Action<tk2dUIItem>(OnSoundClick);
        LoginButton.OnClickUIItem -= new Action<tk2dUIItem>(OnLoginClick);
        LogoutButton.OnClickUIItem -= new Action<tk2dUIItem>(OnLogoutClick);
        HelpButton.OnClickUIItem -= new Action<tk2dUIItem>(OnHelpClick);
    }

    private void RefreshGraphics()
    {
        // A line is shown when its option is off: Music false makes MusicLine active.
        MusicLine.SetActive(!UserDataHolder.Options.Music);
        SoundLine.SetActive(!UserDataHolder.Options.Sound);
        bool logined = AppController.GetInstance().SocialWorker.IsLogined();
        // Exactly one of the two buttons is visible, chosen by the live sign-in state.
        LoginButton.gameObject.SetActive(!logined);
        LogoutButton.gameObject.SetActive(logined);
    }

    private void OnMusicClick(tk2dUIItem obj)
    {
        // Saved first: ReportMusicSettingsChanges reads Options.Music.
        UserDataHolder.Options.Music = !UserDataHolder.Options.Music;
        UserDataHolder.SaveOptions();
        AppController.GetInstance().ReportMusicSettingsChanges();
        RefreshGraphics();
    }

    private void OnSoundClick(tk2dUIItem obj)
    {
        UserDataHolder.Options.Sound = !UserDataHolder.Options.Sound;
        UserDataHolder.SaveOptions();
        RefreshGraphics();
    }

    private void OnLoginClick(tk2dUIItem obj)
    {
        // Offline, the no-internet window shows and the login button stays as it was.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            AppController.GetInstance().ShowNoInternetWindow(null);
            return;
        }
        // Hidden at once so a second tap cannot start another login; OnLoginFinished brings back
        // whichever button fits the result.
        LoginButton.gameObject.SetActive(false);
        AppController.GetInstance().SocialWorker.Login(SocialNetworkType.Facebook, OnLoginFinished, false);
    }

    private void OnLoginFinished(LoginResponse response)
    {
        // The window may have been closed while the login ran.
        if (this == null)
        {
            return;
        }
        RefreshGraphics();
    }

    private void OnLogoutClick(tk2dUIItem obj)
    {
        // Hidden for the same reason as the login button; OnLogoutFinished restores the right one.
        LogoutButton.gameObject.SetActive(false);
        AppController.GetInstance().SocialWorker.Logout(OnLogoutFinished);
    }

    private void OnLogoutFinished()
    {
        // A destroyed window compares equal to null under Unity's overloaded ==, so the callback
        // does nothing then.
        if (this == null)
        {
            return;
        }
        RefreshGraphics();
    }

    private void OnHelpClick(tk2dUIItem obj)
    {
        AppController.GetInstance().WindowsController.ShowWindow(WindowType.Help);
    }
}
