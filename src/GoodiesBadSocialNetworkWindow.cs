/*
 * OK is wired to the inherited exit handler, so OK and the exit button both just close the window.
 */
using System;

public class GoodiesBadSocialNetworkWindow : GoodiesBaseWindow
{
    public tk2dUIItem okButton;

    protected virtual void OnEnable()
    {
        base.OnEnable();
        okButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnExitButtonClick);
    }

    protected virtual void OnDisable()
    {
        base.OnDisable();
        okButton.OnClickUIItem -= new Action<tk2dUIItem>(this.OnExitButtonClick);
    }
}
