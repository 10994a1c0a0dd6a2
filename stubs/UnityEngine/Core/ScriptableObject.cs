// Stand-in for UnityEngine.ScriptableObject: a data object outside the scenes (settings, level pieces); Awake and OnEnable when created or loaded.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal ScriptMessages.Bound messages;

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = CreateDormant(type);
			so.Wake();
			return so;
		}

		/// <summary>Constructs the object without its Awake/OnEnable yet (its fields are about to be filled).</summary>
		internal static ScriptableObject CreateDormant(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.messages = ScriptMessages.Bind(so);
			return so;
		}

		internal void Wake()
		{
			EngineLoop.Call(messages.Awake, this);
			EngineLoop.Call(messages.OnEnable, this);
		}
	}
}
