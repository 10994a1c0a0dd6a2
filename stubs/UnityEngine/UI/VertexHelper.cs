// Stand-in for UnityEngine.UI.VertexHelper: the mesh a Graphic fills; nothing is drawn, so it holds no vertices.
namespace UnityEngine.UI
{
	public class VertexHelper
	{
		public void Clear()
		{
		}
	}
}
