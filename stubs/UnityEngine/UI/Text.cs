// Stand-in for Unity's UnityEngine.UI.Text: a UI label holding its text.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Text : UIBehaviour
	{
		public string text = "";
	}
}
