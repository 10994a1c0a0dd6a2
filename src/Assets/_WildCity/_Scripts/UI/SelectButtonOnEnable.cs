/*
 * Selects the attached Button each time this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _WildCity.UI
{
    [RequireComponent(typeof(Button))]
    public class SelectButtonOnEnable : MonoBehaviour
    {
        private void OnEnable()
        {
            GetComponent<Button>().Select();
        }
    }
}
