// Stand-in for THUtils' ScriptableSingleton: a settings asset loaded from Resources by its type's name the first time it is asked for.
using UnityEngine;

namespace THUtils
{
	public class ScriptableSingleton<T> : ScriptableObject where T : ScriptableSingleton<T>
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Resources.Load<T>(typeof(T).Name);
				}
				return _instance;
			}
		}
	}
}
