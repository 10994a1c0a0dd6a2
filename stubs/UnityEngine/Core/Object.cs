// Stand-in for UnityEngine.Object: names, instance ids, Unity's fake null for destroyed objects, Destroy, Instantiate and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceId;

		int instanceId;
		string objectName = string.Empty;
		internal bool isDestroyed;

		public Object()
		{
			instanceId = ++lastInstanceId;
		}

		/// <summary>
		/// The name is still read and written after the object is destroyed here, where Unity
		/// throws a MissingReferenceException on a destroyed object's name.
		/// </summary>
		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName()
		{
			return objectName ?? string.Empty;
		}

		internal virtual void SetObjectName(string value)
		{
			objectName = value ?? string.Empty;
		}

		public int GetInstanceID()
		{
			if (instanceId == 0)
			{
				instanceId = ++lastInstanceId;
			}
			return instanceId;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		public override bool Equals(object other)
		{
			Object otherObject = other as Object;
			if (otherObject == null && other != null && !(other is Object))
			{
				return false;
			}
			return CompareBaseObjects(this, otherObject);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			bool lhsNull = (object)lhs == null || lhs.isDestroyed;
			bool rhsNull = (object)rhs == null || rhs.isDestroyed;
			if (lhsNull && rhsNull)
			{
				return true;
			}
			if (lhsNull || rhsNull)
			{
				return false;
			}
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object x, Object y)
		{
			return CompareBaseObjects(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !CompareBaseObjects(x, y);
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.isDestroyed;
		}

		/// <summary>Destroys the object at the end of the frame (a GameObject with its children and components).</summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>Destroys the object once <paramref name="t"/> seconds of game time have passed, at the end of that frame.</summary>
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.isDestroyed)
			{
				return;
			}
			EngineLoop.ScheduleDestroy(obj, t);
		}

		/// <summary>Keeps the object (a root GameObject, or the root GameObject of a component) when another scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component component)
			{
				go = component.gameObject;
			}
			if ((object)go == null)
			{
				return;
			}
			if ((object)go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object found in EngineLoop.FindObjects(type))
			{
				return found;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> result = new List<T>();
			foreach (Object found in EngineLoop.FindObjects(typeof(T)))
			{
				result.Add((T)found);
			}
			return result.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiator.Instantiate(original, null, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiator.Instantiate(original, parent, worldPositionStays, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiator.Instantiate(original, null, false, position, rotation);
		}
	}
}
