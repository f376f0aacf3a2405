// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: bases of drawn UI elements, with a colour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
