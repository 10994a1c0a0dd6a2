/*
 * Touch input module that raises PointerDown, Move and PointerUp for every touch each frame, then
 * passes the touch to the base UI press and drag handling. When ForceOnlyInteractWithThisObject is
 * set, only a gesture whose press lands on that object or one of its children reaches the UI.
 * Releasing over that object clears the restriction. The instance that woke last is exposed
 * statically.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomTouchInputModule : StandaloneInputModule
{
    public static CustomTouchInputModule Instance { get; private set; }

    public GameObject ForceOnlyInteractWithThisObject { get; set; }

    public event Action<PointerEventData> Move;
    public event Action<PointerEventData> PointerDown;
    public event Action<PointerEventData> PointerUp;

    private bool _forcedObjectPressed;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override void Process()
    {
        // This override reads only Input.touches, so mouse input is not processed by it.
        Touch[] touches = Input.touches;
        for (int i = 0; i < touches.Length; i++)
        {
            Touch touch = touches[i];
            bool pressed;
            bool released;
            PointerEventData pointerEvent = GetTouchPointerEventData(touch, out pressed, out released);

            // These events are raised for every touch, even while a forced object keeps the UI
            // from seeing it.
            if (pressed && PointerDown != null)
            {
                PointerDown(pointerEvent);
            }
            if (touch.phase == TouchPhase.Moved && Move != null)
            {
                Move(pointerEvent);
            }
            if (released && PointerUp != null)
            {
                PointerUp(pointerEvent);
            }

            GameObject forcedObject = ForceOnlyInteractWithThisObject;
            if (forcedObject == null)
            {
                ProcessTouchPress(pointerEvent, pressed, released);
                ProcessDrag(pointerEvent);
                continue;
            }

            // Only a press that starts on the forced object (or inside it) reaches the UI.
            bool onForcedObject = IsPartOf(pointerEvent.pointerCurrentRaycast.gameObject, forcedObject);
            if (pressed)
            {
                // The choice is made at press time and held until release: a press that starts on
                // the object and is dragged off still reaches the UI, and one that starts
                // elsewhere never does.
                _forcedObjectPressed = onForcedObject;
            }
            if (_forcedObjectPressed)
            {
                ProcessTouchPress(pointerEvent, pressed, released);
                ProcessDrag(pointerEvent);
                // The restriction is lifted only when the release is also over the forced object.
                if (released && onForcedObject)
                {
                    // The forced object has been clicked: everything is interactable again.
                    ForceOnlyInteractWithThisObject = null;
                }
            }
            if (released)
            {
                _forcedObjectPressed = false;
            }
        }
    }

    private static bool IsPartOf(GameObject target, GameObject parent)
    {
        // Walks from the hit object up through its parents; a null hit, a touch over nothing,
        // gives false.
        for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
        {
            if (t.gameObject == parent)
            {
                return true;
            }
        }
        return false;
    }
}
