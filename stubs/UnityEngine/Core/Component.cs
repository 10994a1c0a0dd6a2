// Stand-in for UnityEngine.Component: something attached to a GameObject; forwards the GameObject's lookups.
namespace UnityEngine
{
	/// <summary>
	/// Forwards tag checks, component lookups and its name to the owning GameObject; without one,
	/// the name falls back to the object's own.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;

		public Transform transform => m_GameObject.transform;

		internal override string GetObjectName()
		{
			return (object)m_GameObject != null ? m_GameObject.name : base.GetObjectName();
		}

		internal override void SetObjectName(string value)
		{
			if ((object)m_GameObject != null)
			{
				m_GameObject.name = value;
			}
			else
			{
				base.SetObjectName(value);
			}
		}

		public bool CompareTag(string tag)
		{
			return m_GameObject.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>(false);
		}
	}
}
