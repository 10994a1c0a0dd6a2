/*
 * Static events that announce changes of device orientation and screen resolution.
 */
using System;
using UnityEngine;

public static class DeviceChange
{
    public static event Action<DeviceOrientation> OnOrientationChange;
    public static event Action<Vector2> OnResolutionChange;
}
