// Stand-in for UnityEngine.MeshFilter: the mesh a MeshRenderer would draw.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}

		public Mesh sharedMesh { get; set; }
	}
}
