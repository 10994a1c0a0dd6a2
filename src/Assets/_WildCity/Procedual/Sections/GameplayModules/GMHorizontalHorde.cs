using System;
using UnityEngine;
using _WildCity.Enemies;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;

namespace _WildCity.Procedual.Sections.Gameplay
{
    /// <summary>
    /// A stampede: one horde that runs across the whole section, a lane on every line.
    /// SpawnAmount is the number of animals running one behind the other in a lane.
    /// </summary>
    [Serializable]
    public class GMHorizontalHorde : GMHorizontalEnemies
    {
        [SerializeField] private MovingEnemyBase _audioPrefab;

        public override void Generate(ISectionPlacement sectionPlacement)
        {
            PlaceSpawner(0, sectionPlacement);
        }

        protected override MapElement CreateSpawner(float spawnDirection, SpawnFrom spawnFrom, ISectionPlacement sectionPlacement)
        {
            EnemySpawnerHorde hordeSpawner = new EnemySpawnerHorde();
            hordeSpawner.Group = _spawnGroup;
            hordeSpawner.Init(spawnDirection, sectionPlacement.SectionDirection, DGetRange(_easy.SpawnTime, _hard.SpawnTime),
                _streetLayout.StreetWidth + _spawnDistanceFromStreet * 2, DGetRandom(_easy.InitialSpawnDelay, _hard.InitialSpawnDelay),
                false, DGetRandom(_easy.SpeedMultiplier, _hard.SpeedMultiplier), _spawnDistance, sectionPlacement.Length,
                DGetRange(_easy.SpawnAmount, _hard.SpawnAmount), spawnFrom == SpawnFrom.Left, false,
                DGetValue(_easy.PreSpawnTriggerTime, _hard.PreSpawnTriggerTime), _audioPrefab);
            return hordeSpawner;
        }
    }
}
