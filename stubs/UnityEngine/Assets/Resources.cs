// Stand-in for UnityEngine.Resources: assets loaded by path from JSON files under Resources/ beside the binaries.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			return AssetLoader.Load(path, typeof(T)) as T;
		}

		/// <summary>The assets of type T in the folder and its subfolders, in path order.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> result = new List<T>();
			foreach (string assetPath in AssetLoader.PathsIn(path))
			{
				if (AssetLoader.Load(assetPath, typeof(T)) is T asset)
				{
					result.Add(asset);
				}
			}
			return result.ToArray();
		}
	}
}
