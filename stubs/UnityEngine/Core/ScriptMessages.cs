// Stand-in for Unity's message dispatch: finds a script's Awake, Start, Update... by name (public or private) and binds them once per object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class ScriptMessages
	{
		static readonly Dictionary<Type, ScriptMessages> cache = new Dictionary<Type, ScriptMessages>();

		MethodInfo awake;
		MethodInfo start;
		MethodInfo update;
		MethodInfo fixedUpdate;
		MethodInfo lateUpdate;
		MethodInfo onEnable;
		MethodInfo onDisable;
		MethodInfo onDestroy;
		MethodInfo onApplicationPause;
		MethodInfo onApplicationQuit;

		internal sealed class Bound
		{
			public Action Awake;
			public Action Start;
			public Func<IEnumerator> StartRoutine;
			public Action Update;
			public Action FixedUpdate;
			public Action LateUpdate;
			public Action OnEnable;
			public Action OnDisable;
			public Action OnDestroy;
			public Action<bool> OnApplicationPause;
			public Action OnApplicationQuit;
		}

		internal static Bound Bind(object target)
		{
			ScriptMessages table;
			Type type = target.GetType();
			if (!cache.TryGetValue(type, out table))
			{
				table = new ScriptMessages(type);
				cache[type] = table;
			}
			Bound bound = new Bound();
			bound.Awake = Action(table.awake, target);
			if (table.start != null)
			{
				if (table.start.ReturnType == typeof(void))
				{
					bound.Start = Action(table.start, target);
				}
				else
				{
					bound.StartRoutine = (Func<IEnumerator>)Delegate.CreateDelegate(typeof(Func<IEnumerator>), target, table.start);
				}
			}
			bound.Update = Action(table.update, target);
			bound.FixedUpdate = Action(table.fixedUpdate, target);
			bound.LateUpdate = Action(table.lateUpdate, target);
			bound.OnEnable = Action(table.onEnable, target);
			bound.OnDisable = Action(table.onDisable, target);
			bound.OnDestroy = Action(table.onDestroy, target);
			bound.OnApplicationQuit = Action(table.onApplicationQuit, target);
			if (table.onApplicationPause != null)
			{
				bound.OnApplicationPause = (Action<bool>)Delegate.CreateDelegate(typeof(Action<bool>), target, table.onApplicationPause);
			}
			return bound;
		}

		static Action Action(MethodInfo method, object target)
		{
			return method == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), target, method);
		}

		/// <summary>
		/// Only these ten messages are looked up, so others that Unity sends, such as
		/// OnApplicationFocus, OnTriggerEnter or OnGUI, are never called on the game's scripts
		/// here.
		/// </summary>
		ScriptMessages(Type type)
		{
			awake = Find(type, "Awake", Type.EmptyTypes, false);
			start = Find(type, "Start", Type.EmptyTypes, true);
			update = Find(type, "Update", Type.EmptyTypes, false);
			fixedUpdate = Find(type, "FixedUpdate", Type.EmptyTypes, false);
			lateUpdate = Find(type, "LateUpdate", Type.EmptyTypes, false);
			onEnable = Find(type, "OnEnable", Type.EmptyTypes, false);
			onDisable = Find(type, "OnDisable", Type.EmptyTypes, false);
			onDestroy = Find(type, "OnDestroy", Type.EmptyTypes, false);
			onApplicationPause = Find(type, "OnApplicationPause", new[] { typeof(bool) }, false);
			onApplicationQuit = Find(type, "OnApplicationQuit", Type.EmptyTypes, false);
		}

		// The most derived declaration wins, whatever its access, as in Unity.
		static MethodInfo Find(Type type, string name, Type[] parameters, bool mayBeRoutine)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo method = t.GetMethod(name, flags, null, parameters, null);
				if (method == null || method.IsGenericMethodDefinition)
				{
					continue;
				}
				if (method.ReturnType == typeof(void) || (mayBeRoutine && method.ReturnType == typeof(IEnumerator)))
				{
					return method;
				}
			}
			return null;
		}
	}
}
