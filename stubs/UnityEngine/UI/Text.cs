// Stand-in for Unity's UnityEngine.UI.Text: a UI label holding its text.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public string text = "";
	}
}
