// Stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer: nothing is drawn; they hold their material and shadow settings.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;

		public Material material { get; set; }

		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
