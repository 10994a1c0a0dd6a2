/*
 * Gameplay module that places timed sewers on random free street tiles after the free player path
 * is cleared from the layout. Each sewer is a single element holding a safe and a dangerous
 * prefab, with its own safe and dangerous times, shake time and shake strength.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using THUtils;
using UnityEngine;
using _WildCity.Map;

namespace _WildCity.Procedual.Sections.Gameplay
{
    /// <summary>
    /// Sewers off the free player path that are closed for their safe time, shake, then open for their dangerous time.
    /// </summary>
    [Serializable]
    public class GMSewersTimed : GameplayModule<GMSewersTimed.ParametersSewersTimed>
    {
        [Serializable]
        public class ParametersSewersTimed : Parameters
        {
            [RangeValue(0, 20)] public RangeFloat SafeTime = new RangeFloat(1, 5);
            [RangeValue(0, 20)] public RangeFloat DangerousTime = new RangeFloat(1, 5);
            public float ShakeTime = 1;
            [RangeValue(0, 20)] public RangeFloat ShakeStrength = new RangeFloat(0.1f, 0.5f);
        }

        [SerializeField] private GameObject _sewerSafePrefab;
        [SerializeField] private GameObject _sewerDangerousPrefab;

        public override int Priority { get { return 500; } }

        public override void Generate(ISectionPlacement sectionPlacement)
        {
            _streetLayout.ClearFreePath(sectionPlacement.GetFreePlayerPath());
            List<Point> points = _streetLayout.AllTiles.GetRandomAmount(DGetRandom(_easy.Amount, _hard.Amount));

            for (int i = 0; i < points.Count; i++)
            {
                Point point = points[i];
                // Taken tiles are skipped without drawing again, so the number of sewers can be
                // lower than the drawn amount.
                if (sectionPlacement.IsFree(point))
                {
                    // The times are drawn inside the loop, so each sewer gets its own safe and
                    // dangerous lengths; the shake strength is passed on as a range from the easy
                    // and hard sets.
                    MapElementPlayerKillTimed sewer = new MapElementPlayerKillTimed(_sewerDangerousPrefab, _sewerSafePrefab,
                        DGetRandom(_easy.SafeTime, _hard.SafeTime), DGetRandom(_easy.DangerousTime, _hard.DangerousTime),
                        DGetValue(_easy.ShakeTime, _hard.ShakeTime), DGetRange(_easy.ShakeStrength, _hard.ShakeStrength), KillReason.TimedSewer);
                    sectionPlacement.AddGameplayElement(point, sewer);
                    // The same object is added both as a gameplay element and as a collision
                    // object on the same tile.
                    sectionPlacement.AddCollisionObject(point, sewer);
                }
            }
        }
    }
}
