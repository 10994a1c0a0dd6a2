// Stand-in for THUtils' SingletonAutoInstance: a MonoBehaviour that creates its own GameObject the first time it is asked for; the object belongs to the scene it was made in.
using UnityEngine;

namespace THUtils
{
	public class SingletonAutoInstance<T> : MonoBehaviour where T : SingletonAutoInstance<T>
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
					_instance.PostAutoInstance();
				}
				return _instance;
			}
		}

		protected virtual void PostAutoInstance()
		{
		}
	}
}
