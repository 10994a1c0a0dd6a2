/*
 * Places blocker elements on random tiles of a section's street layout. Generate takes the blocker
 * count from the range set by OverrideAmount if there is one, or else from a range between the
 * easy and hard parameters. It asks GetBlockerPoints for that many tiles and adds a
 * MapElementBlocker on each tile the placement reports as free. The override and the custom prefab
 * are kept in fields, so they apply to every later Generate call on this instance.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using JetBrains.Annotations;
using THUtils;
using UnityEngine;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;

namespace _WildCity.Procedual.Sections.Gameplay
{
    [Serializable]
    public class GMBlockers : GameplayModule<Parameters>
    {
        private RangeInt? _overrideAmount;
        private BlockerPrefab _customBlockerPrefab;

        public override int Priority { get { return 1; } }

        public void OverrideAmount(RangeInt amount)
        {
            _overrideAmount = amount;
        }

        public void SetCustomBlockerPrefab(BlockerPrefab blockerPrefab)
        {
            _customBlockerPrefab = blockerPrefab;
        }

        public override void Generate(ISectionPlacement sectionPlacement)
        {
            List<Point> allPossiblePoints;
            // A set override replaces the difficulty-based amount completely. The override is used
            // only when it is non-null.
            int amount = _overrideAmount == null ? DGetRandom(_easy.Amount, _hard.Amount) : _overrideAmount.Value.RandomBetween();
            // A count of zero or less returns before the street layout is touched.
            if (amount <= 0) return;
            List<Point> points = GetBlockerPoints(sectionPlacement, amount, out allPossiblePoints);

            for (int i = 0; i < points.Count; i++)
            {
                Point point = points[i];
                // Occupied tiles are skipped rather than replaced, so fewer than the requested
                // amount may be placed.
                if (sectionPlacement.IsFree(point))
                {
                    MapElementBlocker blocker = new MapElementBlocker(sectionPlacement.CurrentCurve.Biome.BiomeType,
                        sectionPlacement.IsLocalXPositionSidewalk(point.X), true, _customBlockerPrefab, false);
                    sectionPlacement.AddGameplayElement(point, blocker);
                }
            }
        }

        protected virtual List<Point> GetBlockerPoints(ISectionPlacement sectionPlacement, int amount, out List<Point> allPossiblePoints)
        {
            // The player's free path is handed to the layout before any tiles are sampled.
            // Sampling therefore sees the layout as it is after that call.
            _streetLayout.ClearFreePath(sectionPlacement.GetFreePlayerPath());
            allPossiblePoints = _streetLayout.AllTiles;
			return _streetLayout.AllTiles.GetRandomAmount(amount);
        }

    }
}
