using System;
using UnityEngine;

/// <summary>
/// Asks whether to leave the game: Exit quits the application, Cancel and the exit button close
/// the window. The callback runs when the window closes.
/// </summary>
public class GoodiesExitWindow : BaseWindow
{
	public tk2dUIItem ExitButton;
	public tk2dUIItem CancelButton;
	public tk2dUIItem exitButton;

	public void SetCallback(Action callback)
	{
		OnWindowClosed += callback;
	}

	private void OnEnable()
	{
		ExitButton.OnClickUIItem += new Action<tk2dUIItem>(OnExitClick);
		CancelButton.OnClickUIItem += new Action<tk2dUIItem>(OnCancelClick);
		exitButton.OnClickUIItem += new Action<tk2dUIItem>(OnCancelClick);
	}

	private void OnDisable()
	{
		ExitButton.OnClickUIItem -= new Action<tk2dUIItem>(OnExitClick);
		CancelButton.OnClickUIItem -= new Action<tk2dUIItem>(OnCancelClick);
		exitButton.OnClickUIItem -= new Action<tk2dUIItem>(OnCancelClick);
	}

	private void OnExitClick(tk2dUIItem obj)
	{
		Application.Quit();
	}

	private void OnCancelClick(tk2dUIItem obj)
	{
		OnWindowClose();
	}
}
