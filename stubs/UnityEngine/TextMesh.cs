// Stand-in for Unity's UnityEngine.TextMesh: 3D text; keeps the text and its look.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
