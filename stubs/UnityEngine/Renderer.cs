// Stand-in for Unity's UnityEngine.Renderer: an enabled flag and the material (copied from sharedMaterial on first use).
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private bool m_Enabled = true;
		[SerializeField]
		private Material m_SharedMaterial;
		private Material instanceMaterial;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; }
		}

		// Unity gives each renderer its own copy of the shared material when this is first read.
		public Material material
		{
			get
			{
				if (instanceMaterial == null || instanceMaterial != m_SharedMaterial)
				{
					instanceMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
					m_SharedMaterial = instanceMaterial;
				}
				return instanceMaterial;
			}
			set
			{
				instanceMaterial = value;
				m_SharedMaterial = value;
			}
		}
	}
}
