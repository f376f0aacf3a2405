using System;
using UnityEngine;

/// <summary>
/// Base of every window view. WindowsController instantiates the view, keeps it on its stack and
/// calls SetController; closing hands the window back to the controller, tells the listeners and
/// destroys the view (the controller destroys windows itself only on a scene change).
/// </summary>
public class BaseWindow : MonoBehaviour
{
	public event Action OnWindowClosed;

	private WindowsController _controller;
	private WindowType _type;
	private bool _closed;

	public void SetController(WindowsController controller, WindowType type)
	{
		_controller = controller;
		_type = type;
	}

	public WindowType GetWindowType()
	{
		return _type;
	}

	public void Close()
	{
		OnWindowClose();
	}

	public void OnWindowClose()
	{
		// Two clicks in one frame would pop the stack twice; Destroy only takes effect at the end of the frame.
		if(_closed)
		{
			return;
		}
		_closed = true;
		if(_controller != null)
		{
			_controller.OnWindowClose(this);
		}
		if(OnWindowClosed != null)
		{
			OnWindowClosed();
		}
		Destroy(gameObject);
	}
}
