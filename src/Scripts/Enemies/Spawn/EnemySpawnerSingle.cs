/*
 * Spawns one enemy per call from a MovingSpawnGroup, taken from the pool at the spawner's position
 * facing _spawnDirection. It is configured with direction, speed and group name, then started.
 * Group must be assigned before Spawn runs.
 */
using System.Collections.Generic;
using UnityEngine;

using _WildCity.Map;

namespace _WildCity.Enemies.Spawn
{
    public class EnemySpawnerSingle : EnemySpawnerBase
    {
        protected MovingSpawnGroup _spawnGroup;
        protected GameObject _lastItem;

        private bool _didSpawn;

        public MovingSpawnGroup Group
        {
            get { return _spawnGroup; }
            set { _spawnGroup = value; }
        }

        protected override List<MovingEnemyBase> Spawn()
        {
            // The previously spawned prefab is passed in, and the result is stored for the next
            // call.
            _lastItem = _spawnGroup.GetRandomItem(_lastItem);
            Transform enemy = _pool.Spawn(_lastItem, _worldPosition.AsVector3, Quaternion.Euler(0, _spawnDirection, 0));

            MovingEnemyBase movingEnemy = enemy.GetComponent<MovingEnemyBase>();

            // Direction is set before InitAndRun because enemies such as Snake read it during
            // Init.
            movingEnemy.SetStartDirection(_spawnDirection);
            movingEnemy.SetSectionDirection(_sectionDirection);
            movingEnemy.SetSpeedMultiplier(_speedMultiplier);
            movingEnemy.SetSpawnGroupName(_spawnGroupName);
            movingEnemy.InitAndRun(_enemyPathLenght);
            movingEnemy.HurtPlayer = HurtPlayer;

            return new List<MovingEnemyBase>() { movingEnemy };
        }

        /// <summary>
        /// Marks the prespawn distance as fixed and sets it along with the maximum speed and street
        /// distance.
        /// </summary>
        public void SetFixedPrespawnDistance(int prespawnDistance, float maxSpeed, float distanceFromStreet)
        {
            _prespawnFixedDistance = true;
            _prespawnDistance = prespawnDistance;
            _speedMultiplierMax = maxSpeed;
            _distanceFromStreet = distanceFromStreet;
        }
    }
}
