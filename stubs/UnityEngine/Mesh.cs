// Stand-in for Unity's UnityEngine.Mesh: vertex data kept as set, nothing drawn.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];

		// Nothing is drawn, so no normals are kept.
		public void RecalculateNormals()
		{
		}
	}
}
