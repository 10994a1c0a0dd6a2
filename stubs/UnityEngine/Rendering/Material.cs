// Stand-in for UnityEngine.Material: a shader, a render queue and float properties, kept as set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

		public Shader shader { get; set; }

		public int renderQueue { get; set; } = 2000;

		public void SetFloat(string name, float value)
		{
			_floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return _floats.TryGetValue(name, out value) ? value : 0f;
		}

		// Nothing is drawn; the pass is always there to set.
		public bool SetPass(int pass)
		{
			return true;
		}
	}
}
