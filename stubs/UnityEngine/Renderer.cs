// Stand-in for Unity's UnityEngine.Renderer: an enabled flag and its material.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private bool m_Enabled = true;
		private Material m_Material;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		// No view sets a shared material, so a renderer's own material starts with the defaults.
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
				}
				return m_Material;
			}
		}
	}
}
