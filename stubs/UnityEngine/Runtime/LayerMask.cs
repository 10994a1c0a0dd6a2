// Stand-in for UnityEngine.LayerMask: layer numbers by name (Unity's built-in layers, then the project's own layers from 8 on).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 },
			{ "TransparentFX", 1 },
			{ "Ignore Raycast", 2 },
			{ "Water", 4 },
			{ "UI", 5 }
		};

		/// <summary>The layer's number; the project's own layers are numbered from 8 in the order they are first named.</summary>
		public static int NameToLayer(string layerName)
		{
			int layer;
			if (!layers.TryGetValue(layerName, out layer))
			{
				layer = 8 + layers.Count - 5;
				if (layer > 31)
				{
					return -1;
				}
				layers[layerName] = layer;
			}
			return layer;
		}
	}
}
