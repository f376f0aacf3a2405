// Stand-in for Unity's UnityEngine.Material: colour properties by name and the main texture.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Texture mainTexture;

		public Material()
		{
			// Defaults of Unity's built-in shaders (_TintColor from the particle shaders).
			colors["_Color"] = Color.white;
			colors["_TintColor"] = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		}

		// An unknown property reads as zero, as in Unity.
		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}
	}
}
