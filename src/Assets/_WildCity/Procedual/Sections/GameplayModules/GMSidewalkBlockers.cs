/*
 * Chooses blocker tiles for a section from the sidewalk columns of its street layout, after first
 * passing the section's free player path to ClearFreePath.
 */
using System;
using System.Collections.Generic;
using THUtils;
using _WildCity.Map;

namespace _WildCity.Procedual.Sections.Gameplay
{
    /// <summary>
    /// Blockers on the sidewalks only, off the free player path.
    /// </summary>
    [Serializable]
    public class GMSidewalkBlockers : GMBlockers
    {
        protected override List<Point> GetBlockerPoints(ISectionPlacement sectionPlacement, int amount, out List<Point> allPossiblePoints)
        {
            _streetLayout.ClearFreePath(sectionPlacement.GetFreePlayerPath());
            // allPossiblePoints returns every sidewalk tile, not just the chosen ones.
            allPossiblePoints = _streetLayout.AllTiles.FindAll(p => sectionPlacement.IsLocalXPositionSidewalk(p.X));
            return allPossiblePoints.GetRandomAmount(amount);
        }
    }
}
