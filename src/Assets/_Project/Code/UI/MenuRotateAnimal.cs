/*
 * Spins the object about its local up axis after the player inventory loads.
 */
using UnityEngine;

public class MenuRotateAnimal : MonoBehaviour
{
    [SerializeField] private float _speed = 50;

    void Update()
    {
        if (PlayerInventory.HasLoaded)
        {
            // At speed 50, a 0.02 s frame turns one degree.
            transform.Rotate(Vector3.up, _speed * Time.deltaTime, Space.Self);
        }
    }
}
