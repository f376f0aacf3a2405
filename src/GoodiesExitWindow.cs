using System;
using UnityEngine;

/// <summary>
/// Asks whether to leave the game: Exit (QuitButton) quits the application, Cancel and the exit button close
/// the window. The callback runs when the window closes.
/// </summary>
public class GoodiesExitWindow : GoodiesBaseWindow
{
    public tk2dUIItem QuitButton;
    public tk2dUIItem CancelButton;

    public void SetCallback(Action callback)
    {
        OnWindowClosed += callback;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        QuitButton.OnClickUIItem += new Action<tk2dUIItem>(OnQuitClick);
        CancelButton.OnClickUIItem += new Action<tk2dUIItem>(OnExitButtonClick);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        QuitButton.OnClickUIItem -= new Action<tk2dUIItem>(OnQuitClick);
        CancelButton.OnClickUIItem -= new Action<tk2dUIItem>(OnExitButtonClick);
    }

    private void OnQuitClick(tk2dUIItem obj)
    {
        Application.Quit();
    }
}
