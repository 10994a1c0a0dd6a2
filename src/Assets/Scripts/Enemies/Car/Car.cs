/*
 * When a car reaches a tile centre marked as a car stop zone, it stops and spreads the zone across
 * its footprint. The centre check runs only when EnemyBase reports a new tile, and the stop is
 * deferred through DelayExecNextFixedUpdate.
 */
using UnityEngine;
using THUtils;
using _WildCity.Map;
using _WildCity.Procedual;

namespace _WildCity.Enemies
{
    public class Car : MovingEnemyBase
    {
        public void EnterStopZone()
        {
            StopOnNextTile();

            // Placeholder helpers extend the stop-zone modifier to their tiles; any other helper
            // type places a city-biome blocker element on its tile.
            foreach (var cph in GetComponentsInChildren<CollisionPlaceHelper>())
            {
                if (cph.PlaceType == CollisionPlaceHelper.CollisionPlaceType.Placeholder)
                {
                    MapManager.Instance.AddModifier(MapElementModifier.CarStopZone, cph.CurrentPosition);
                }
                else
                {
                    MapManager.Instance.AddElement(new MapElementBlocker(Procedual.GraphicsSections.BiomeType.City, false, false, null, false), cph.CurrentPosition, 0);
                }
            }
        }

        protected override void CenterReached(Point point)
        {
            if (MapManager.Instance.ContainsModifier(MapElementModifier.CarStopZone, point))
            {
                this.DelayExecNextFixedUpdate(EnterStopZone);
            }
        }
    }
}
