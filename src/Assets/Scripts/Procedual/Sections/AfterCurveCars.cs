/*
 * Section placed after a curve that gathers six serialized gameplay modules and returns them from
 * GetUsedModules through GameplayModulesToList. These are the after-curve cars, the sidewalk
 * variant, the sidewalk blockers, the crabs and two horizontal gazelle modules. The sidewalk
 * variant defined below keeps the after-curve vertical enemy behaviour but swaps the centred lane
 * positions for two fixed columns.
 */
using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual.GameplayModules;
using _WildCity.Procedual.Sections.Gameplay;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class AfterCurveCars : AfterCurveSection
    {
        [SerializeField] private GMVerticalEnemiesAfterCurve _cars;
        [SerializeField] private GMVerticalSidewalkEnemiesAfterCurve _monkeys;
        [SerializeField] private GMSidewalkBlockers _sidewalkBlockers;
        [SerializeField] private GMCrabs _crabs;
        [SerializeField] private GMGazellesHorizontal _zebras;
        [SerializeField] private GMGazellesHorizontal _elephant;


        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_cars, _monkeys, _sidewalkBlockers, _crabs, _zebras, _elephant);
        }
    }

    [System.Serializable]
    public class GMVerticalSidewalkEnemiesAfterCurve : GMVerticalEnemiesAfterCurve
    {
        protected override List<int> GetPossibleXPositions(ISectionPlacement sectionPlacement)
        {
            var xPositions = new List<int>();

            // Streets six or fewer wide return an empty list, so this variant places nothing on
            // them.
            if (_streetLayout.StreetWidth <= 6)
            {
                return xPositions;
            }

            // On wider streets only the two fixed columns -3 and 2 are offered, whatever the
            // actual width.
            xPositions.Add(-3);
            xPositions.Add(2);
            return xPositions;
        }
    }
}
