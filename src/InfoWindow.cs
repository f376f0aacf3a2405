using System;

/// <summary>
/// A message window: a header and a message from the language tables, closed by OK or the exit
/// button.
/// </summary>
public class InfoWindow : BaseWindow
{
	public TextMeshController HeaderText;
	public TextMeshController MessageText;
	public tk2dUIItem OkButton;
	public tk2dUIItem exitButton;

	public void Init(LangElement header, LangElement message)
	{
		HeaderText.Text = LangManager.GetText(header);
		HeaderText.Commit();
		MessageText.Text = LangManager.GetText(message);
		MessageText.Commit();
	}

	protected virtual void OnEnable()
	{
		OkButton.OnClickUIItem += new Action<tk2dUIItem>(OnCloseClick);
		exitButton.OnClickUIItem += new Action<tk2dUIItem>(OnCloseClick);
	}

	protected virtual void OnDisable()
	{
		OkButton.OnClickUIItem -= new Action<tk2dUIItem>(OnCloseClick);
		exitButton.OnClickUIItem -= new Action<tk2dUIItem>(OnCloseClick);
	}

	private void OnCloseClick(tk2dUIItem obj)
	{
		OnWindowClose();
	}
}
