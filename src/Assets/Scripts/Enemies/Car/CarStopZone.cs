/*
 * On Start, tags its map tile with the car stop-zone modifier; in the editor, draws a stop icon
 * there.
 */
using _WildCity.Map;
using THUtils;
using UnityEngine;

namespace _WildCity.Enemies
{
    public class CarStopZone : MonoBehaviour
    {
        private void Start()
        {
            MapManager.Instance.AddModifier(MapElementModifier.CarStopZone, MapManager.GetMapPos(transform));
        }

        public void OnDrawGizmos()
        {
            Gizmos.DrawIcon(MapManager.GetMapPos(transform).AsVector3, "stop", true);
        }
    }
}
