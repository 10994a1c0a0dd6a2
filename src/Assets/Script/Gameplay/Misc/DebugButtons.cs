/*
 * Deactivates its own GameObject whenever the component is enabled, so the object and its children
 * never stay active.
 */
using UnityEngine;

public class DebugButtons : MonoBehaviour {
    void OnEnable() {
        gameObject.SetActive(false);
    }
}
