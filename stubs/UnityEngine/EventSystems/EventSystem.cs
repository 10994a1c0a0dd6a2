// Stand-in for UnityEngine.EventSystems.EventSystem: the enabled event system drives its input module once a frame.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		// The first enabled event system; null while none is enabled.
		public static EventSystem current
		{
			get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
		}

		public int pixelDragThreshold = 10;

		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}

		// True while the host presses the live touch pointerId on a UI object.
		public bool IsPointerOverGameObject(int pointerId)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.fingerId == pointerId)
				{
					return Host.PointerTarget(pointerId) != null;
				}
			}
			return false;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			s_EventSystems.Remove(this);
			base.OnDisable();
		}

		protected virtual void Update()
		{
			if (current != this)
			{
				return;
			}
			// The first enabled input module beside it processes the frame's input.
			foreach (BaseInputModule module in GetComponents<BaseInputModule>())
			{
				if (module.isActiveAndEnabled)
				{
					module.Process();
					return;
				}
			}
		}
	}
}
