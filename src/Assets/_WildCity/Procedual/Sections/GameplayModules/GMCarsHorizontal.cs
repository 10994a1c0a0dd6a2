/*
 * Builds cross-traffic lanes for a street section. It picks a difficulty-based number of distinct
 * row indices below the section length. For each row it places a car spawner ten tiles off the
 * street, on the left or right side. With SpawnFrom.Both the side is chosen at random, but
 * counters limit adjacent rows to at most two in a row from the same side, and the second of such
 * a pair is faster. Every car spawn point is kept in SpawnPoints for GMCarElephant to read. Each
 * row may also get an elephant spawner on the opposite side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using ProceduralToolkit;
using THUtils;
using UnityEngine;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;
using Random = UnityEngine.Random;

namespace _WildCity.Procedual.Sections.Gameplay
{
    [Serializable]
    public class GMCarsHorizontal : GameplayModule<GMCarsHorizontal.ParametersCarsHorizontal>
    {
        /// <summary>
        /// Extends the horizontal enemy parameters with same-direction lane tuning and elephant
        /// settings. The easy and hard copies are blended through the DGet helpers.
        /// </summary>
        [Serializable]
        public class ParametersCarsHorizontal : GMHorizontalEnemies.ParametersHorizontalEnemies
        {
            [RangeValue(0, 100)]
            public float ElephantProbability;
            public float SameDirectionLaneSpeedBoost = 1; //speed added to same direction lane
            public float SameDirectionLaneSpawnTimeMultiplicator = 2; //spawn_time multiplicator for same direction lane
            public float ElephantSpeed = 5; //Elephant movement speed
            [RangeValue(1, 20)] public RangeFloat ElephantSpawnTime = new RangeFloat(5, 10);
            [RangeValue(0, 20)] public RangeFloat ElephantInitialSpawnDelay = new RangeFloat(1, 3);
        }

        protected enum SpawnFrom
        {
            Both,
            Left,
            Right
        }

        [SerializeField] protected MovingSpawnGroup _spawnGroup;
        [SerializeField] protected MovingSpawnGroup _spawnGroupElephant;
        [SerializeField] protected SpawnFrom _spawnFrom = SpawnFrom.Both;
        [RangeValue(-100, 100)] [SerializeField] protected RangeInt _spawnDistance = new RangeInt(-10, 1);

        private List<Point> _spawnPoints = new List<Point>();
        protected bool _checkLineIsFree = true; //whether to check for obstacles in line
        
        protected int _spawnDistanceFromStreet = 10; //on how many tiles far will enemies appear from evaluated street section
        public override int Priority
        {
            get
            {
                return 10;
            }
        }
        
        /// <summary>
        /// Returns the field itself, and GMCarElephant reads it after this module generates.
        /// </summary>
        public List<Point> SpawnPoints { get { return _spawnPoints; } }

        public override void Generate(ISectionPlacement sectionPlacement)
        {
            int amount = DGetRandom(_easy.Amount, _hard.Amount);

            List<int> usedLines = new List<int>();
            List<int> possibleLines = new List<int>();
            for (int i = 0; i < sectionPlacement.Length; i++)
            {
                possibleLines.Add(i);
            }
            usedLines = possibleLines.GetRandomAmount(amount);
            // Sorting ascending lets the adjacency check compare each row only with the one before
            // it.
            usedLines.Sort();
            int neighbourRight = 0;
            int neighbourLeft = 0;
            float neighbourSpeed = 0;
            for (int i = 0; i < usedLines.Count; i++)
            {
                Point spawnPoint;
                spawnPoint = new Point();

                // Rows are the Y coordinate. X = ±10 sits off the street on each side.
                Point left = new Point(-_spawnDistanceFromStreet, usedLines[i]);
                Point right = new Point(_spawnDistanceFromStreet, usedLines[i]);

                SpawnFrom spawnFrom = _spawnFrom;
                //if both lane will have cars this make same direction lane from last one
                bool sameDirectionLane = false;
                if (spawnFrom == SpawnFrom.Both)
                {
                    spawnFrom = RandomE.Chance(0.5f) ? SpawnFrom.Right : SpawnFrom.Left;
                    // Counter naming is crossed: neighbourRight counts consecutive adjacent rows
                    // spawned from Left, and neighbourLeft counts consecutive adjacent rows
                    // spawned from Right. Trace: Left gives a count of 1. The next adjacent Left
                    // is flagged sameDirectionLane and the count becomes 2. The third adjacent row
                    // is then forced to Right.
                    if (i >= 1 && usedLines[i] - usedLines[i - 1] == 1)
                    {                        
                        if (neighbourRight == 1 && spawnFrom == SpawnFrom.Left
                            || neighbourLeft == 1 && spawnFrom == SpawnFrom.Right)
                        {
                            sameDirectionLane = true;
                        }
                        else if (neighbourRight == 2)
                        {
                            spawnFrom = SpawnFrom.Right;
                        }
                        else if (neighbourLeft == 2)
                        {
                            spawnFrom = SpawnFrom.Left;
                        }
                    }
                    else
                    {
                        // A gap between rows ends the run, so the next row starts with no
                        // constraint. Row 0 also takes this branch.
                        neighbourLeft = 0;
                        neighbourRight = 0;
                    }
                }

                float spawnDirection = 0;
                switch (spawnFrom)
                {
                    // Only Left and Right reach here. Both has already been replaced, and a fixed
                    // side leaves sameDirectionLane false.
                    case SpawnFrom.Left:
                        spawnPoint = left;
                        spawnDirection = 180;
                        neighbourLeft = 0;
                        neighbourRight++;
                        break;
                    case SpawnFrom.Right:
                        spawnPoint = right;
                        spawnDirection = 0;
                        neighbourRight = 0;
                        neighbourLeft++;
                        break;
                }
                // Only car points are recorded. The elephant point below is not added.
                _spawnPoints.Add(spawnPoint);

                spawnDirection = sectionPlacement.ConvertRelativeToAbsoluteDirection(spawnDirection);

                float initialSpeedMultiplier = DGetRandom(_easy.SpeedMultiplier, _hard.SpeedMultiplier);
                RangeFloat spawnTime = DGetRange(_easy.SpawnTime, _hard.SpawnTime);
                if (sameDirectionLane)
                {
                    // neighbourSpeed still holds the previous row's multiplier. For example, 1.2 +
                    // a boost of 1 = 2.2. The spawn-time range is also scaled, so (2, 4) with a
                    // multiplicator of 2 becomes (4, 8).
                    initialSpeedMultiplier = neighbourSpeed + DGetValue(_easy.SameDirectionLaneSpeedBoost, _hard.SameDirectionLaneSpeedBoost);
                    float spawnTimeMult = DGetValue(_easy.SameDirectionLaneSpawnTimeMultiplicator, _hard.SameDirectionLaneSpawnTimeMultiplicator);
                    spawnTime = new RangeFloat(spawnTime.min * spawnTimeMult, spawnTime.max * spawnTimeMult);
                }

                // The choice between single and convoy spawners reads only the easy parameters'
                // flag. It is not blended by difficulty.
                if (!_easy.UseConvoySpawner)
                {
                    EnemySpawnerSingle enemySpawner = new EnemySpawnerSingle();
                    enemySpawner.Group = _spawnGroup;
                    enemySpawner.Init(spawnDirection, sectionPlacement.SectionDirection, spawnTime,
                        _streetLayout.StreetWidth + _spawnDistanceFromStreet * 2,
                        DGetRandom(_easy.InitialSpawnDelay, _hard.InitialSpawnDelay),
                        false, initialSpeedMultiplier, _spawnDistance, false, DGetValue(_easy.PreSpawnTriggerTime, _hard.PreSpawnTriggerTime));
                    sectionPlacement.AddGameplayElement(spawnPoint, enemySpawner);
                    AddSpawn(spawnPoint, spawnFrom, sectionPlacement, enemySpawner);
                }
                else
                {
                    // Convoys use spawn amount, pause time and gap length instead of spawn time.
                    // They still take the same-direction speed multiplier.
                    EnemySpawnerConvoy enemySpawner = new EnemySpawnerConvoy();
                    enemySpawner.Group = _spawnGroup;
                    enemySpawner.Init(spawnDirection, sectionPlacement.SectionDirection,
                        DGetRange(_easy.SpawnAmount, _hard.SpawnAmount),
                        _streetLayout.StreetWidth + _spawnDistanceFromStreet * 2,
                        DGetRange(_easy.PauseTime, _hard.PauseTime),
                        DGetValue(_easy.GapLength, _hard.GapLength),
                        DGetRandom(_easy.InitialSpawnDelay, _hard.InitialSpawnDelay),
                        false, initialSpeedMultiplier, _spawnDistance, false, DGetValue(_easy.PreSpawnTriggerTime, _hard.PreSpawnTriggerTime));
                    sectionPlacement.AddGameplayElement(spawnPoint, enemySpawner);
                    AddSpawn(spawnPoint, spawnFrom, sectionPlacement, enemySpawner);
                }

                
                // place elephant probability
                if (DGetValue(_easy.ElephantProbability, _hard.ElephantProbability) > Random.Range(0, 100))
                {
                    // The elephant comes from the side opposite this row's cars. Right cars give a
                    // left point with direction 180, and Left cars give a right point with
                    // direction 0.
                    switch (spawnFrom)
                    {
                        case SpawnFrom.Right:      //makes elephant from spawn to other side because its coming from sidewalk                         
                                spawnPoint = left;
                                spawnDirection = 180;
                                break;
                        case SpawnFrom.Left:
                                spawnPoint = right;
                                spawnDirection = 0;
                                break;    
                    }
                    spawnDirection = sectionPlacement.ConvertRelativeToAbsoluteDirection(spawnDirection);
                    // the elephant's own speed: the next same-direction lane follows this lane's cars
                    float elephantSpeed = DGetValue(_easy.ElephantSpeed, _hard.ElephantSpeed);

                    EnemySpawnerSingle enemySpawner = new EnemySpawnerSingle();
                    enemySpawner.Group = _spawnGroupElephant;
                    // The elephant speed is passed in the speed-multiplier position, with its own
                    // spawn time and delay ranges, and no pre-spawn trigger time is given.
                    enemySpawner.Init(spawnDirection, sectionPlacement.SectionDirection, DGetRange(_easy.ElephantSpawnTime, _hard.ElephantSpawnTime),
                        _streetLayout.StreetWidth + _spawnDistanceFromStreet * 2,
                        DGetRandom(_easy.ElephantInitialSpawnDelay, _hard.ElephantInitialSpawnDelay),
                        false, elephantSpeed, _spawnDistance);
                    enemySpawner.SetFixedPrespawnDistance(0, 0, 0);
                    sectionPlacement.AddGameplayElement(spawnPoint, enemySpawner);
                }               

                //to same direction lane speed
                neighbourSpeed = initialSpeedMultiplier;
            }           
        }

        /// <summary>
        /// Only the point and the placement are used. SpecialVisuals marks a street crossing there,
        /// and the side and spawner arguments are not read.
        /// </summary>
        protected void AddSpawn(Point point, SpawnFrom spawnFrom, ISectionPlacement sectionPlacement, ISpawner spawner)
        {
            SpecialVisuals.SpawnCrossingStreet(point, sectionPlacement);
        }
    }
}
