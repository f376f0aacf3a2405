// Stand-in for Unity's UnityEngine.MeshFilter: holds the mesh a MeshRenderer draws.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		[SerializeField]
		private Mesh m_Mesh;

		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
				{
					m_Mesh = new Mesh();
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}
}
