// Stand-in for Unity's UnityEngine.UI.InputField: its text; setting it raises onValueChange, the host raises onEndEdit.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		private string m_Text = "";
		[SerializeField]
		private SubmitEvent m_EndEdit = new SubmitEvent();
		[SerializeField]
		private OnChangeEvent m_OnValueChange = new OnChangeEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (v == m_Text)
				{
					return;
				}
				// No character limit or content-type validation applies here, unlike Unity.
				m_Text = v;
				m_OnValueChange.Invoke(v);
			}
		}

		public SubmitEvent onEndEdit
		{
			get { return m_EndEdit; }
			set { m_EndEdit = value; }
		}

		public OnChangeEvent onValueChange
		{
			get { return m_OnValueChange; }
			set { m_OnValueChange = value; }
		}
	}
}
