// Stand-in for UnityEngine.Texture and Texture2D: image assets (blank placeholders; nothing is drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}
}
