/*
 * Places timed blockers on randomly chosen street tiles. The amount comes from the difficulty
 * range, tiles are drawn from the layout after the player's free path has been handed to it, and
 * every chosen tile that is walkable gets a blocker built from timings scaled between the easy and
 * hard parameters.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using THUtils;
using UnityEngine;
using _WildCity.Map;
using Random = UnityEngine.Random;

namespace _WildCity.Procedual.Sections.Gameplay
{
    [Serializable]
    public class GMBlockersTimed : GameplayModule<GMBlockersTimed.ParametersBlockersTimes>
    {
        [Serializable]
        public class ParametersBlockersTimes : Parameters
        {
            /// <summary>
            /// SafeTime and BlockTime are ranges; a single value is drawn from each per blocker,
            /// while ShakeStrength is passed on as a range.
            /// </summary>
            [RangeValue(0, 20)] public RangeFloat SafeTime = new RangeFloat(1, 5);
            [RangeValue(0, 20)] public RangeFloat BlockTime = new RangeFloat(1, 5);
            public float ShakeTime = 1;
            [RangeValue(0, 20)] public RangeFloat ShakeStrength = new RangeFloat(1, 2);
        }

        [SerializeField] private GameObject _blockerSafePrefab;
        [SerializeField] private GameObject _blockerBlockingPrefab;

        public override int Priority { get { return 500; } }

        public override void Generate(ISectionPlacement sectionPlacement)
        {
            int amount = DGetRandom(_easy.Amount, _hard.Amount);
            // Runs before AllTiles is read, so any change it makes to the layout is seen by the
            // candidate list.
            _streetLayout.ClearFreePath(sectionPlacement.GetFreePlayerPath());
            List<Point> possiblePoints = _streetLayout.AllTiles;
            List<Point> chosenPoints = possiblePoints.GetRandomAmount(amount);

            // Loops over the returned list, not over amount, so the number of tiles actually
            // chosen is what counts.
            for (int i = 0; i < chosenPoints.Count; i++)
            {
                Point point = chosenPoints[i];
                // Non-walkable tiles are skipped without a replacement, so fewer blockers than
                // amount can appear.
                if (sectionPlacement.IsWalkable(point))
                {
                    MapElementBlockerTimed blocker = new MapElementBlockerTimed(_blockerBlockingPrefab, _blockerSafePrefab,
                        DGetRandom(_easy.SafeTime, _hard.SafeTime), DGetRandom(_easy.BlockTime, _hard.BlockTime),
                        DGetValue(_easy.ShakeTime, _hard.ShakeTime), DGetRange(_easy.ShakeStrength, _hard.ShakeStrength));
                    sectionPlacement.AddGameplayElement(point, blocker);
                    // The same blocker instance is registered both as a gameplay element and as a
                    // collision object on that tile.
                    sectionPlacement.AddCollisionObject(point, blocker);
                }
            }
        }
    }
}
