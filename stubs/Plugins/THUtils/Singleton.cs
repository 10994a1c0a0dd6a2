// Stand-in for THUtils' Singleton: a MonoBehaviour whose one instance is reachable through a static Instance once its Awake has run.
using UnityEngine;

namespace THUtils
{
	public class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		protected static T _instance;

		public static T Instance => _instance;

		protected virtual void Awake()
		{
			_instance = (T)this;
		}

		protected virtual void OnDestroy()
		{
			if (ReferenceEquals(_instance, this))
			{
				_instance = null;
			}
		}
	}
}
