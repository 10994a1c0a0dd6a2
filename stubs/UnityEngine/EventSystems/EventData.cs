// Stand-in for UnityEngine.EventSystems' event data: BaseEventData, PointerEventData and RaycastResult.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		// The data keeps no link back to its event system: nothing asks for one.
		public BaseEventData(EventSystem eventSystem)
		{
		}

		public bool used { get; private set; }

		public void Use()
		{
			used = true;
		}

		public void Reset()
		{
			used = false;
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public int pointerId { get; set; }

		public Vector2 position { get; set; }

		public InputButton button { get; set; }

		public GameObject pointerPress { get; set; }

		public Vector2 pressPosition { get; set; }

		public GameObject pointerDrag { get; set; }

		public bool dragging { get; set; }

		public RaycastResult pointerCurrentRaycast { get; set; }

		public bool eligibleForClick { get; set; }
	}
}
