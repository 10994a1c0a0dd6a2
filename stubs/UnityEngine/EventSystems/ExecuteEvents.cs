// Stand-in for UnityEngine.EventSystems.ExecuteEvents: sends an event to the active handlers on a GameObject or up its hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } =
			(handler, eventData) => handler.OnPointerDown(ValidateEventData<PointerEventData>(eventData));

		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } =
			(handler, eventData) => handler.OnPointerUp(ValidateEventData<PointerEventData>(eventData));

		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } =
			(handler, eventData) => handler.OnPointerClick(ValidateEventData<PointerEventData>(eventData));

		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } =
			(handler, eventData) => handler.OnBeginDrag(ValidateEventData<PointerEventData>(eventData));

		public static EventFunction<IDragHandler> dragHandler { get; } =
			(handler, eventData) => handler.OnDrag(ValidateEventData<PointerEventData>(eventData));

		private static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			T result = data as T;
			if (result == null)
			{
				throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
			}
			return result;
		}

		// Calls every active handler of type T on the target; true when there was one.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = GetHandlers<T>(target);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		// Executes on the first object from root upwards that handles T, and returns it (or null).
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
			{
				if (Execute(t.gameObject, eventData, callbackFunction))
				{
					return t.gameObject;
				}
			}
			return null;
		}

		// The first object from root upwards with an active handler of type T, or null.
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
			{
				if (GetHandlers<T>(t.gameObject).Count > 0)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		private static List<T> GetHandlers<T>(GameObject go) where T : IEventSystemHandler
		{
			List<T> handlers = new List<T>();
			if (go == null || !go.activeInHierarchy)
			{
				return handlers;
			}
			foreach (Component component in go.GetComponents<Component>())
			{
				if (!(component is T))
				{
					continue;
				}
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled)
				{
					continue;
				}
				handlers.Add((T)(object)component);
			}
			return handlers;
		}
	}
}
