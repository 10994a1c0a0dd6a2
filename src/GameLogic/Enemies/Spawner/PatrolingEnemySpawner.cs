/*
 * Spawns one patrolling enemy with typed parameters and removes it later by distance. Spawn takes
 * an item from the spawn group, passing in the previous pick, and pulls it from the pool at the
 * spawner's position and direction. It then configures the enemy and starts it along the path.
 * AddDistanceFunctionCalls adds a call to DestroyEnemy just past the spawner's own position.
 */
using System;
using System.Collections.Generic;
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Enemies.Spawn
{
    public class PatrolingEnemySpawner<T> : EnemySpawnerSingle where T : EnemyParameters
    {
        /// <summary>
        /// Holds only the most recent spawn, so a later Spawn call replaces it and DestroyEnemy
        /// acts on that one.
        /// </summary>
        private PatrolingEnemy<T> _enemy;
        private T _parameters;

        public PatrolingEnemySpawner(T parameters)
        {
            _parameters = parameters;
        }

        protected override List<MovingEnemyBase> Spawn()
        {
            _lastItem = _spawnGroup.GetRandomItem(_lastItem);
            Transform spawnedEnemyTransform = _pool.Spawn(_lastItem, _worldPosition.AsVector3, Quaternion.Euler(0, _spawnDirection, 0));
            _enemy = spawnedEnemyTransform.GetComponent<PatrolingEnemy<T>>();
            _enemy.SetStartDirection(_spawnDirection);
            _enemy.SetSectionDirection(_sectionDirection);
            _enemy.SetSpeedMultiplier(_speedMultiplier);
            _enemy.SetSpawnGroupName(_spawnGroupName);
            _enemy.SetParameters(_parameters);
            _enemy.InitAndRun(_enemyPathLenght);
            return new List<MovingEnemyBase> {_enemy};
        }
        
        public override void AddDistanceFunctionCalls(Action<int, Action, Edge> addFunction, bool addStartFunc, bool addStopFunc)
        {
            base.AddDistanceFunctionCalls(addFunction, addStartFunc, addStopFunc);
            // Fires at the spawner's absolute logical position plus one, on the bottom edge.
            addFunction(_logicalPositionAbsolute + 1, DestroyEnemy, Edge.Bottom);
        }

        private void DestroyEnemy()
        {
            // Null until Spawn has run at least once.
            if(_enemy!=null)
            {
	            _enemy.DestroyObject();
            }
        }
    }
}
