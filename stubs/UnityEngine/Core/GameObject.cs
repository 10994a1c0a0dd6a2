// Stand-in for UnityEngine.GameObject: a named node of the scene holding a Transform and components, active or not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal bool activeFlag = true;
		internal bool inWorld;
		internal bool dontDestroyOnLoad;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			Init(name, typeof(Transform));
		}

		/// <summary>Creates the object with these components; a Transform subclass among them (RectTransform) replaces the Transform.</summary>
		public GameObject(string name, params Type[] components)
		{
			Type transformType = typeof(Transform);
			foreach (Type type in components)
			{
				if (typeof(Transform).IsAssignableFrom(type))
				{
					transformType = type;
				}
			}
			Init(name, transformType);
			foreach (Type type in components)
			{
				if (!typeof(Transform).IsAssignableFrom(type))
				{
					AddComponent(type);
				}
			}
		}

		void Init(string objectName, Type transformType)
		{
			name = objectName;
			m_Transform = (Transform)Activator.CreateInstance(transformType, true);
			m_Transform.m_GameObject = this;
			this.components.Add(m_Transform);
			EngineLoop.Created(this);
		}

		public Transform transform => m_Transform;

		public GameObject gameObject => this;

		public bool activeSelf => activeFlag;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.activeFlag)
					{
						return false;
					}
				}
				return true;
			}
		}

		public string tag
		{
			get { return m_Tag; }
			// Any tag name is stored here; Unity throws when the tag is not defined in the
			// project's tag list.
			set { m_Tag = value ?? "Untagged"; }
		}

		/// <summary>
		/// Any int is kept here; Unity accepts only layers 0 to 31 and reports an error for others.
		/// </summary>
		public int layer { get; set; }

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		/// <summary>Activates or deactivates the object; its behaviours and those of its children get OnEnable/OnDisable (and Awake when first active).</summary>
		public void SetActive(bool value)
		{
			if (activeFlag == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			activeFlag = value;
			if (wasActive != activeInHierarchy)
			{
				EngineLoop.RefreshTree(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component (and the ones it requires); on an active live object its Awake and OnEnable run at once.</summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required == null || GetComponent(required) != null)
					{
						continue;
					}
					if (typeof(Transform).IsAssignableFrom(required))
					{
						ReplaceTransform(required);
					}
					else
					{
						AddComponent(required);
					}
				}
			}
			return AddComponentRaw(componentType);
		}

		// Adds the component alone (asset loading and copies list every component themselves).
		internal Component AddComponentRaw(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.m_GameObject = this;
			components.Add(component);
			EngineLoop.ComponentAdded(component);
			return component;
		}

		/// <summary>Swaps the Transform for a Transform subclass (RectTransform), keeping the local values, parent and children.</summary>
		internal Transform ReplaceTransform(Type transformType)
		{
			Transform old = m_Transform;
			if (old.GetType() == transformType)
			{
				return old;
			}
			Transform replacement = (Transform)Activator.CreateInstance(transformType, true);
			replacement.m_GameObject = this;
			replacement.m_LocalPosition = old.m_LocalPosition;
			replacement.m_LocalRotation = old.m_LocalRotation;
			replacement.m_LocalScale = old.m_LocalScale;
			replacement.m_Parent = old.m_Parent;
			if ((object)old.m_Parent != null)
			{
				List<Transform> siblings = old.m_Parent.m_Children;
				siblings[siblings.IndexOf(old)] = replacement;
			}
			foreach (Transform child in old.m_Children)
			{
				child.m_Parent = replacement;
				replacement.m_Children.Add(child);
			}
			old.m_Children.Clear();
			old.isDestroyed = true;
			components[components.IndexOf(old)] = replacement;
			m_Transform = replacement;
			return replacement;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in components)
			{
				if (c is T found)
				{
					result.Add(found);
				}
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		/// <summary>The first T on this object or its children, depth first; inactive objects only when asked.</summary>
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (GameObject go in m_Transform.Subtree())
			{
				if (!includeInactive && !go.activeInHierarchy)
				{
					continue;
				}
				T found = go.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			foreach (GameObject go in m_Transform.Subtree())
			{
				if (includeInactive || go.activeInHierarchy)
				{
					result.AddRange(go.GetComponents<T>());
				}
			}
			return result.ToArray();
		}

		/// <summary>The first T on this object or its parents, nearest first; inactive objects only when asked.</summary>
		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				GameObject go = t.m_GameObject;
				if (!includeInactive && !go.activeInHierarchy)
				{
					continue;
				}
				T found = go.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}
	}
}
