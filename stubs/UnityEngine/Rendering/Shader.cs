// Stand-in for UnityEngine.Shader: a named shader asset, and the global keywords and properties set for all shaders.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		private static readonly HashSet<string> s_Keywords = new HashSet<string>();
		private static readonly Dictionary<string, float> s_Floats = new Dictionary<string, float>();
		private static readonly Dictionary<string, Vector4> s_Vectors = new Dictionary<string, Vector4>();
		private static readonly Dictionary<string, Texture> s_Textures = new Dictionary<string, Texture>();

		// The same placeholder shader for a name each time.
		public static Shader Find(string name)
		{
			Shader shader;
			// Any name, even one with no such shader, gives a placeholder in this stub, where
			// Unity's Shader.Find returns null for a shader it can't find.
			if (!s_Shaders.TryGetValue(name, out shader))
			{
				shader = new Shader
				{
					name = name
				};
				s_Shaders.Add(name, shader);
			}
			return shader;
		}

		public static void EnableKeyword(string keyword)
		{
			s_Keywords.Add(keyword);
		}

		public static void DisableKeyword(string keyword)
		{
			s_Keywords.Remove(keyword);
		}

		public static void SetGlobalFloat(string name, float value)
		{
			s_Floats[name] = value;
		}

		public static void SetGlobalVector(string name, Vector4 value)
		{
			s_Vectors[name] = value;
		}

		public static void SetGlobalTexture(string name, Texture value)
		{
			s_Textures[name] = value;
		}
	}
}
