// Stand-in for UnityEngine.EventSystems.StandaloneInputModule: touches become pointer down, up and click on the pressed UI object.
namespace UnityEngine.EventSystems
{
	public class StandaloneInputModule : PointerInputModule
	{
		public override void Process()
		{
			foreach (Touch touch in Input.touches)
			{
				bool pressed;
				bool released;
				PointerEventData pointer = GetTouchPointerEventData(touch, out pressed, out released);

				ProcessTouchPress(pointer, pressed, released);

				if (released)
				{
					RemovePointerData(pointer);
				}
			}
		}

		// Down on press (to the first handler from the target upwards), which also finds the drag handler from the
		// target upwards; up on release to the pressed object, and a click when the release is over the same object the
		// press went to.
		protected void ProcessTouchPress(PointerEventData pointerEvent, bool pressed, bool released)
		{
			GameObject currentOverGo = pointerEvent.pointerCurrentRaycast.gameObject;

			if (pressed)
			{
				pointerEvent.eligibleForClick = true;

				GameObject newPressed = ExecuteEvents.ExecuteHierarchy(currentOverGo, pointerEvent, ExecuteEvents.pointerDownHandler);
				if (newPressed == null)
				{
					newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
				}

				pointerEvent.pointerPress = newPressed;
				pointerEvent.pressPosition = pointerEvent.position;
				pointerEvent.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(currentOverGo);
				pointerEvent.dragging = false;
			}

			if (released)
			{
				ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerUpHandler);

				GameObject pointerUpHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
				if (pointerEvent.pointerPress != null && pointerEvent.pointerPress == pointerUpHandler && pointerEvent.eligibleForClick)
				{
					ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerClickHandler);
				}

				pointerEvent.eligibleForClick = false;
				pointerEvent.pointerPress = null;
				pointerEvent.pointerDrag = null;
				pointerEvent.dragging = false;
			}
		}
	}
}
