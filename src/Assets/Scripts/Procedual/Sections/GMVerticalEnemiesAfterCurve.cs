/*
 * Vertical enemy module for sections after a curve. It turns off sidewalk spawning and reports
 * itself as after-curve. Its AddSpawn override does nothing. X positions are limited to at most
 * four lanes around zero.
 */
using System;
using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual.GameplayModules;
using UnityEngine;
using Point = _WildCity.Map.Point;

namespace _WildCity.Procedual.Sections
{
    [System.Serializable]
    public class GMVerticalEnemiesAfterCurve : GMVerticalEnemies
    {
        protected override bool SpawnAlsoOnSidewalk
        {
            get { return false; }
        }

        protected override bool IsAfterCurve
        {
            get { return true; }
        }

        protected override void AddSpawn(Point point, SpawnFromVertical spawnFrom, ISectionPlacement sectionPlacement)
        {
        }

        protected override List<int> GetPossibleXPositions(ISectionPlacement sectionPlacement)
        {
            var xPositions = new List<int>();

            // Integer halves mean width 4 or more gives -2 to 1, while width 3 gives only -1 and
            // 0.
            var lanes = Mathf.Min(4, _streetLayout.StreetWidth);
            for (int i = -lanes / 2; i < lanes / 2; i++)
            {
                xPositions.Add(i);
            }

            return xPositions;
        }
    }
}
