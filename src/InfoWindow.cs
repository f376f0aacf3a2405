using System;

/// <summary>
/// A message window: a header and a message from the language tables, closed by OK or the exit
/// button.
/// </summary>
public class InfoWindow : GoodiesBaseWindow
{
    public TextMeshController HeaderText;
    public TextMeshController MessageText;
    public tk2dUIItem OkButton;

    public void Init(LangElement header, LangElement message)
    {
        HeaderText.Text = LangManager.GetText(header);
        HeaderText.Commit();
        MessageText.Text = LangManager.GetText(message);
        MessageText.Commit();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OkButton.OnClickUIItem += new Action<tk2dUIItem>(OnExitButtonClick);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        OkButton.OnClickUIItem -= new Action<tk2dUIItem>(OnExitButtonClick);
    }
}
