/*
 * Gameplay module that puts enemy spawners beside a section. Generate draws a difficulty-scaled
 * number of the section's lines, and PlaceSpawner puts one spawner on each line, off the left or
 * right side of the street. CreateSpawner builds either a convoy spawner or a single spawner from
 * values drawn from the easy and hard parameter sets. AddSpawn is an empty hook that subclasses
 * override to act on each placed spawner. Each spawn point is also kept in _spawnPoints for
 * subclasses.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using ProceduralToolkit;
using THUtils;
using UnityEngine;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;

namespace _WildCity.Procedual.Sections.Gameplay
{
    /// <summary>
    /// Enemies that cross the street horizontally: one spawner beside the street on each chosen line.
    /// </summary>
    [Serializable]
    public class GMHorizontalEnemies : GameplayModule<GMHorizontalEnemies.ParametersHorizontalEnemies>
    {
        [Serializable]
        public class ParametersHorizontalEnemies : Parameters
        {
            [RangeValue(0, 50)] public RangeFloat SpeedMultiplier = new RangeFloat(2, 10);
            [RangeValue(0, 20)] public RangeFloat SpawnTime = new RangeFloat(2, 5);
            [RangeValue(0, 20)] public RangeFloat InitialSpawnDelay = new RangeFloat(0, 0);
            public float PreSpawnTriggerTime;
            public bool UseConvoySpawner;
            [RangeValue(1, 20)] public RangeInt SpawnAmount = new RangeInt(2, 4); //enemies following each other in a convoy
            [RangeValue(0, 20)] public RangeFloat PauseTime = new RangeFloat(2, 5); //pause between two convoys
            public float GapLength = 1; //tiles between two enemies of a convoy
        }

        protected enum SpawnFrom
        {
            Both,
            Left,
            Right
        }

        [SerializeField] protected MovingSpawnGroup _spawnGroup;
        [SerializeField] protected SpawnFrom _spawnFrom = SpawnFrom.Both;
        [RangeValue(-100, 100)] [SerializeField] protected RangeInt _spawnDistance = new RangeInt(-10, 1);

        protected List<Point> _spawnPoints = new List<Point>();

        protected int _spawnDistanceFromStreet = 10; //on how many tiles far will enemies appear from evaluated street section

        public override int Priority
        {
            get { return 10; }
        }

        public override void Generate(ISectionPlacement sectionPlacement)
        {
            List<int> lines = new List<int>();
            // Every line from 0 to Length - 1 is a candidate; a section of length 0 gives no
            // candidates and places nothing.
            for (int y = 0; y < sectionPlacement.Length; y++)
            {
                lines.Add(y);
            }

            List<int> usedLines = lines.GetRandomAmount(DGetRandom(_easy.Amount, _hard.Amount));
            for (int i = 0; i < usedLines.Count; i++)
            {
                PlaceSpawner(usedLines[i], sectionPlacement);
            }
        }

        protected void PlaceSpawner(int line, ISectionPlacement sectionPlacement)
        {
            SpawnFrom spawnFrom = _spawnFrom;
            if (spawnFrom == SpawnFrom.Both)
            {
                // With Both, each spawner picks its side at even odds, so spawners of one section
                // can come from opposite sides.
                spawnFrom = RandomE.Chance(0.5f) ? SpawnFrom.Right : SpawnFrom.Left;
            }

            // With the default distance of 10, a left spawner sits at x = -10 and a right one at x
            // = 10, on the chosen line.
            Point spawnPoint = new Point(spawnFrom == SpawnFrom.Left ? -_spawnDistanceFromStreet : _spawnDistanceFromStreet, line);
            // Left spawners get relative direction 180 and right ones 0, then the section converts
            // this to its absolute direction.
            float spawnDirection = sectionPlacement.ConvertRelativeToAbsoluteDirection(spawnFrom == SpawnFrom.Left ? 180 : 0);

            MapElement spawner = CreateSpawner(spawnDirection, spawnFrom, sectionPlacement);
            sectionPlacement.AddGameplayElement(spawnPoint, spawner);
            _spawnPoints.Add(spawnPoint);
            // The cast requires every CreateSpawner override to return a MapElement that also
            // implements ISpawner; any other type throws InvalidCastException here.
            AddSpawn(spawnPoint, spawnFrom, sectionPlacement, (ISpawner)spawner);
        }

        protected virtual MapElement CreateSpawner(float spawnDirection, SpawnFrom spawnFrom, ISectionPlacement sectionPlacement)
        {
            // The path spans the street plus the spawn distance on both sides, for example a
            // street width of 4 gives 4 + 10 * 2 = 24 tiles.
            int pathLength = _streetLayout.StreetWidth + _spawnDistanceFromStreet * 2;
            float speedMultiplier = DGetRandom(_easy.SpeedMultiplier, _hard.SpeedMultiplier);
            float initialSpawnDelay = DGetRandom(_easy.InitialSpawnDelay, _hard.InitialSpawnDelay);
            float preSpawnTriggerTime = DGetValue(_easy.PreSpawnTriggerTime, _hard.PreSpawnTriggerTime);

            // Only the easy set's UseConvoySpawner chooses the spawner kind; the hard set's flag
            // is not read.
            if (_easy.UseConvoySpawner)
            {
                EnemySpawnerConvoy convoySpawner = new EnemySpawnerConvoy();
                convoySpawner.Group = _spawnGroup;
                convoySpawner.Init(spawnDirection, sectionPlacement.SectionDirection, DGetRange(_easy.SpawnAmount, _hard.SpawnAmount),
                    pathLength, DGetRange(_easy.PauseTime, _hard.PauseTime), DGetValue(_easy.GapLength, _hard.GapLength),
                    initialSpawnDelay, false, speedMultiplier, _spawnDistance, false, preSpawnTriggerTime);
                return convoySpawner;
            }

            EnemySpawnerSingle enemySpawner = new EnemySpawnerSingle();
            enemySpawner.Group = _spawnGroup;
            enemySpawner.Init(spawnDirection, sectionPlacement.SectionDirection, DGetRange(_easy.SpawnTime, _hard.SpawnTime),
                pathLength, initialSpawnDelay, false, speedMultiplier, _spawnDistance, false, preSpawnTriggerTime);
            return enemySpawner;
        }

        /// <summary>
        /// Empty hook called after each spawner is added to the section, with its point and side,
        /// so subclasses can subscribe to that spawner.
        /// </summary>
        protected virtual void AddSpawn(Point point, SpawnFrom spawnFrom, ISectionPlacement sectionPlacement, ISpawner spawner)
        {
        }
    }
}
