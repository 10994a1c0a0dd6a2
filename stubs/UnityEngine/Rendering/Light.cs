// Stand-in for UnityEngine.Light: a light's type and shadow setting; nothing is lit.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LightType
	{
		Directional = 1,
		Point = 2
	}

	public enum LightShadows
	{
		None = 0,
		Hard = 1
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;

		public LightShadows shadows { get; set; } = LightShadows.None;

		// The active lights of the type; every light lights every layer.
		public static Light[] GetLights(LightType type, int layer)
		{
			List<Light> lights = new List<Light>();
			foreach (Light light in FindObjectsOfType<Light>())
			{
				if (light.type == type && light.isActiveAndEnabled)
				{
					lights.Add(light);
				}
			}
			return lights.ToArray();
		}
	}
}
