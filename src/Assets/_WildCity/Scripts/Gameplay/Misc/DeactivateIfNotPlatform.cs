/*
 * Disables its GameObject in Awake unless running on the chosen platform.
 */
using UnityEngine;

public class DeactivateIfNotPlatform : MonoBehaviour
{
    [SerializeField] private RuntimePlatform _platform;

    private void Awake()
    {
        if (Application.platform != _platform)
        {
            gameObject.SetActive(false);
        }
    }
}
