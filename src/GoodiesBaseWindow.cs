/*
 * Base for windows with an exit button: it wires the button while enabled, and a click closes the
 * window through OnWindowClose.
 */
using System;

public class GoodiesBaseWindow : BaseWindow
{
    public tk2dUIItem exitButton;

    protected virtual void OnEnable()
    {
        this.exitButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnExitButtonClick);
    }

    protected virtual void OnDisable()
    {
        this.exitButton.OnClickUIItem -= new Action<tk2dUIItem>(this.OnExitButtonClick);
    }

    protected void OnExitButtonClick(tk2dUIItem obj)
    {
        this.OnWindowClose();
    }
}
