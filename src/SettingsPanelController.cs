/*
 * Runs a settings panel whose open state is the Animator bool "active". The settings button
 * toggles that bool and raises OnClickSettingsButton, while the music, sound and exit buttons
 * close the panel. Music and sound presses flip the option, save it and redraw the lines that show
 * while an option is off; music also tells AppController to play or stop the background tracks.
 * Every button is optional, so each one is null-checked when handlers are attached in OnEnable and
 * removed in OnDisable.
 */
using UnityEngine;
using System;

public class SettingsPanelController : MonoBehaviour
{
    const string ACTIVE = "active";

    public tk2dUIItem SettingsButton;
    public Animator SettingsAnimator;
    public tk2dUIItem MusicButton;
    public tk2dUIItem SoundButton;
    public tk2dUIItem ExitButton;
    public tk2dUIItem OpenSettingsButton;
    public GameObject MusicLine;
    public GameObject SoundLine;

    public event System.Action<tk2dUIItem> OnClickSettingsButton;

    void Start()
    {
        RefreshGraphics();
    }

    void OnEnable()
    {
        if(SettingsButton != null)
        {
            SettingsButton.OnClickUIItem += OnSettingsButtonPressed;
        }

        if(MusicButton != null)
        {
            MusicButton.OnClickUIItem += OnMusicButtonPressed;
        }

        if(SoundButton != null)
        {
            SoundButton.OnClickUIItem += OnSoundButtonPressed;
        }

        if(ExitButton != null)
        {
            ExitButton.OnClickUIItem += OnExitButtonPressed;
        }

        if(OpenSettingsButton != null)
        {
            OpenSettingsButton.OnClickUIItem += OpenSettingsButton_OnClickUIItem;
        }
    }

    void OnDisable()
    {
        if(SettingsButton != null)
        {
            SettingsButton.OnClickUIItem -= OnSettingsButtonPressed;
        }

        if(MusicButton != null)
        {
            MusicButton.OnClickUIItem -= OnMusicButtonPressed;
        }

        if(SoundButton != null)
        {
            SoundButton.OnClickUIItem -= OnSoundButtonPressed;
        }

        if(ExitButton != null)
        {
            ExitButton.OnClickUIItem -= OnExitButtonPressed;
        }

        if (OpenSettingsButton != null)
        {
            OpenSettingsButton.OnClickUIItem -= OpenSettingsButton_OnClickUIItem;
        }
    }

    private void OpenSettingsButton_OnClickUIItem(tk2dUIItem obj)
    {
        // Opens the separate settings window, independent of the animated panel.
        AppController.GetInstance().WindowsController.ShowWindow(WindowType.Settings);
    }

    void OnSettingsButtonPressed(tk2dUIItem obj)
    {
        if(SettingsAnimator != null)
        {
            // Flips the bool; with no animator the event is still raised.
            if(SettingsAnimator.GetBool(ACTIVE))
            {
                SettingsAnimator.SetBool(ACTIVE, false);
            }
            else 
            {
                SettingsAnimator.SetBool(ACTIVE, true);
            }
        }

        if(OnClickSettingsButton != null)
        {
            OnClickSettingsButton(obj);
        }
    }

    public bool IsActiveNow()
    {
        // Reports the panel as closed when no animator is assigned.
        return SettingsAnimator != null ? SettingsAnimator.GetBool(ACTIVE) : false;
    }

    void OnMusicButtonPressed(tk2dUIItem obj)
    {
        UserDataHolder.Options.Music = !UserDataHolder.Options.Music;
        UserDataHolder.SaveOptions();

        // Options.Music is already flipped when AppController reads it, so the music it plays or
        // stops matches the new setting.
        AppController.GetInstance().ReportMusicSettingsChanges();
        RefreshGraphics();

        if(SettingsAnimator != null)
        {
            SettingsAnimator.SetBool(ACTIVE, false);
        }
    }

    void OnSoundButtonPressed(tk2dUIItem obj)
    {
        UserDataHolder.Options.Sound = !UserDataHolder.Options.Sound;
        UserDataHolder.SaveOptions();
        RefreshGraphics();

        if(SettingsAnimator != null)
        {
            SettingsAnimator.SetBool(ACTIVE, false);
        }
    }

    private void RefreshGraphics()
    {
        // Each line is active while its option is off.
        MusicLine.SetActive(!UserDataHolder.Options.Music);
        SoundLine.SetActive(!UserDataHolder.Options.Sound);
    }

    void OnExitButtonPressed(tk2dUIItem obj)
    {
        if(SettingsAnimator != null)
        {
            SettingsAnimator.SetBool(ACTIVE, false);
        }
    }
}
