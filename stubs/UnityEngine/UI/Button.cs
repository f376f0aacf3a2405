// Stand-in for Unity's UnityEngine.UI.Button: onClick, raised by a host click while the button is interactable.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable, IClickable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		public void Click()
		{
			if (!enabled || !interactable)
			{
				return;
			}
			m_OnClick.Invoke();
		}
	}
}
