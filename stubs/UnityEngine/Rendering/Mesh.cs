// Stand-in for UnityEngine.Mesh and CombineInstance: mesh data (a blank placeholder mesh has none).
namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		/// <summary>
		/// This stub returns the stored array itself, so writing into it changes the mesh, unlike
		/// Unity, which returns a new copy on each get.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];

		public int[] triangles { get; set; } = new int[0];

		// This mesh becomes the given meshes, each moved by its matrix.
		public void CombineMeshes(CombineInstance[] combine)
		{
			int vertexCount = 0;
			int indexCount = 0;
			foreach (CombineInstance instance in combine)
			{
				vertexCount += instance.mesh.vertices.Length;
				indexCount += instance.mesh.triangles.Length;
			}
			Vector3[] newVertices = new Vector3[vertexCount];
			int[] newTriangles = new int[indexCount];
			int vertexOffset = 0;
			int indexOffset = 0;
			foreach (CombineInstance instance in combine)
			{
				Vector3[] source = instance.mesh.vertices;
				for (int i = 0; i < source.Length; i++)
				{
					newVertices[vertexOffset + i] = instance.transform.MultiplyPoint3x4(source[i]);
				}
				int[] sourceTriangles = instance.mesh.triangles;
				for (int i = 0; i < sourceTriangles.Length; i++)
				{
					newTriangles[indexOffset + i] = sourceTriangles[i] + vertexOffset;
				}
				vertexOffset += source.Length;
				indexOffset += sourceTriangles.Length;
			}
			vertices = newVertices;
			triangles = newTriangles;
		}
	}
}
