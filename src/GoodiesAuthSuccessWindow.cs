/*
 * Has no logic of its own: OK and the inherited exit button both just close the window through
 * OnWindowClose.
 */
using System;

public class GoodiesAuthSuccessWindow : GoodiesBaseWindow
{
    public tk2dUIItem OkButton;

    protected void OnEnable()
    {
        // The base call wires the exit button.
        base.OnEnable();
        this.OkButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnOkButtonClick);
    }

    protected void OnDisable()
    {
        base.OnDisable();
        this.OkButton.OnClickUIItem -= new Action<tk2dUIItem>(this.OnOkButtonClick);
    }

    private void OnOkButtonClick(tk2dUIItem obj)
    {
        this.OnWindowClose();
    }
}
