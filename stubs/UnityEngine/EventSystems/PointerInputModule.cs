// Stand-in for UnityEngine.EventSystems.PointerInputModule: pointer data per touch, with the pressed UI object given by the host, and the drag.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class PointerInputModule : BaseInputModule
	{
		private readonly Dictionary<int, PointerEventData> _pointerData = new Dictionary<int, PointerEventData>();

		// Returns true when the data for this pointer was created now.
		private bool GetPointerData(int id, out PointerEventData data, bool create)
		{
			if (!_pointerData.TryGetValue(id, out data) && create)
			{
				data = new PointerEventData(eventSystem)
				{
					pointerId = id
				};
				_pointerData.Add(id, data);
				return true;
			}
			return false;
		}

		protected void RemovePointerData(PointerEventData data)
		{
			_pointerData.Remove(data.pointerId);
		}

		// Once the finger has moved past the event system's drag threshold from where it pressed, the drag handler
		// that the press found begins a drag and gets each move; the press is then no longer a click.
		protected void ProcessDrag(PointerEventData pointerEvent)
		{
			if (pointerEvent.pointerDrag == null)
			{
				return;
			}
			int threshold = eventSystem.pixelDragThreshold;
			if (!pointerEvent.dragging && (pointerEvent.position - pointerEvent.pressPosition).sqrMagnitude >= threshold * threshold)
			{
				ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.beginDragHandler);
				pointerEvent.dragging = true;
			}
			if (!pointerEvent.dragging)
			{
				return;
			}
			if (pointerEvent.pointerPress != pointerEvent.pointerDrag)
			{
				ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerUpHandler);
				pointerEvent.eligibleForClick = false;
				pointerEvent.pointerPress = null;
			}
			// Unity sends OnDrag only when the pointer has moved. Here every call sends it while
			// dragging.
			ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.dragHandler);
		}

		// The touch's pointer data for this frame. There is no raycast: the object under the finger is the
		// UI object the host presses with it (Host.PointerTarget), or none.
		protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
		{
			PointerEventData pointerData;
			bool created = GetPointerData(input.fingerId, out pointerData, true);
			pointerData.Reset();

			pressed = created || input.phase == TouchPhase.Began;
			released = input.phase == TouchPhase.Canceled || input.phase == TouchPhase.Ended;

			pointerData.position = input.position;
			pointerData.button = PointerEventData.InputButton.Left;
			pointerData.pointerCurrentRaycast = new RaycastResult
			{
				gameObject = Host.PointerTarget(input.fingerId)
			};
			return pointerData;
		}
	}
}
