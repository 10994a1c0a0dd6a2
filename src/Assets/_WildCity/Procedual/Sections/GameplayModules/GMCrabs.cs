/*
 * Generates crab lanes that start on a street border tile and run a random distance along the row.
 * Each lane gets a patrolling spawner, a trail mesh, and static blockers on the rest of the row
 * past the crab's path, except on the player's free path. A static last-length value, shared by
 * all instances, is used to avoid drawing the same path length twice in a row. Rows already used
 * in the section are skipped, just like candidates that LineIsFree rejects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using ProceduralToolkit;
using THUtils;
using UnityEngine;
using _WildCity.Enemies;
using CrabParameters = _WildCity.Enemies.Crab.CrabParameters;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;
using Object = UnityEngine.Object;

namespace _WildCity.Procedual.Sections.Gameplay
{
    [Serializable]
    public class GMCrabs : GameplayModule<GMCrabs.ParametersCrabs>
    {
        [Serializable]
        public class ParametersCrabs : Parameters
        {
            public float SpeedMultiplier = 1;
            public float PauseDuration = 0.5f;
            [RangeValue(2, 10)] public RangeInt PathLength = new RangeInt(2, 6);

        }

        protected enum SpawnFrom
        {
            Left,
            Right
        }

        [SerializeField] private MovingSpawnGroup _crabSpawnGroup;
        [SerializeField] private VaryingLengthMesh _trailMesh;
        
        public override int Priority { get { return 10; } }

        /// <summary>
        /// Static, so the repeat check spans every GMCrabs instance and section generated in this
        /// process.
        /// </summary>
        private static int _lastLength = 0;
        
        public override void Generate(ISectionPlacement sectionPlacement)
        {
            int amount = DifficultyManager.GetRandom(_easy.Amount, _hard.Amount, _difficultyCurve);
            List<int> usedLines = new List<int>();
            for (int i = 0; i < amount; i++)
            {
                Point point = new Point();
                var left = RandomE.GetRandom(_streetLayout.LeftBorderTiles);
                var right = RandomE.GetRandom(_streetLayout.RightBorderTiles);
                SpawnFrom spawnFrom = RandomE.Chance(0.5f) ? SpawnFrom.Right : SpawnFrom.Left;
                float spawnDirection = 0;
                switch (spawnFrom)
                {
                    case SpawnFrom.Left:
                        // Unlike the ape lanes, the crab spawns on the border tile itself.
                        point = left;
                        spawnDirection = 180;
                        break;
                    case SpawnFrom.Right:
                        point = right;
                        spawnDirection = 0;
                        break;
                }

                // PathLength counts tiles, so the distance is one less; for example PathLength 4
                // gives rollDist 3.
                int rollDist = DGetRandom(_easy.PathLength, _hard.PathLength) - 1;
                int attempts = 0;
                // Redraws while the length equals the previous lane's, at most 10 times, after
                // which a repeat is accepted.
                while (rollDist == _lastLength && attempts++ < 10)
                {
                    rollDist = DGetRandom(_easy.PathLength, _hard.PathLength) - 1;
                }
                // Stored before clamping, so _lastLength holds the drawn value even if it is cut
                // down next.
                _lastLength = rollDist;
                // Keeps the path inside the street; for example width 5 turns rollDist 6 into 4.
                if (rollDist > _streetLayout.StreetWidth - 1) rollDist = _streetLayout.StreetWidth - 1;
                float absoluteDirection = sectionPlacement.ConvertRelativeToAbsoluteDirection(spawnDirection);
                if (LineIsFree(point, sectionPlacement) && !usedLines.Contains(point.Y))
                {
                    usedLines.Add(point.Y);
                    float initialSpeedMultiplier = DGetValue(_easy.SpeedMultiplier, _hard.SpeedMultiplier);
                    CrabParameters crabParameters =
                        new CrabParameters(DGetValue(_easy.PauseDuration, _hard.PauseDuration), rollDist);
                    PatrolingEnemySpawner<CrabParameters> patrolingEnemySpawner =
                        new PatrolingEnemySpawner<CrabParameters>(crabParameters);
                    patrolingEnemySpawner.Group =  _crabSpawnGroup;
                    patrolingEnemySpawner.Init(absoluteDirection, sectionPlacement.SectionDirection, new RangeFloat(1, 2), int.MaxValue, 1, 
                        true, initialSpeedMultiplier, new RangeInt(), false, 0);
                    sectionPlacement.AddGameplayElement(point, patrolingEnemySpawner);

                    //trail
                    sectionPlacement.AddGraphicsElement(point, _trailMesh.GetMesh(rollDist + 1),
                        spawnDirection.Nearly(0) ? Direction.D0 : Direction.D180);
                    //blocks after trail
                    for (int y = 0; y < _streetLayout.StreetWidth; y++)
                    {
                        Point blockPoint = point;
                        if (spawnDirection.Nearly(0)) blockPoint.X -= y;
                        if (spawnDirection.Nearly(180)) blockPoint.X += y;
                        // Tiles past rollDist get blockers; for example width 6 with rollDist 3
                        // blocks steps 4 and 5, leaving 4 tiles for the crab.
                        if (y > rollDist)
                        {
                            // Tiles on the player's free path are never blocked, so the route
                            // stays passable.
                            if (!sectionPlacement.GetFreePlayerPath().Contains(blockPoint))
                            {
                                sectionPlacement.AddGameplayElement(blockPoint,
                                    new MapElementBlocker(sectionPlacement.CurrentCurve.Biome.BiomeType,
                                        sectionPlacement.IsLocalXPositionSidewalk(blockPoint.X)));
                            }
                        }
                    }
                }
            }
        }
    }
}
