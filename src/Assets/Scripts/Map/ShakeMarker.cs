using UnityEngine;

namespace _WildCity.Map
{
    /// <summary>
    /// Marks the part of a timed map object that shakes before it changes.
    /// </summary>
    public class ShakeMarker : MonoBehaviour
    {
    }
}
