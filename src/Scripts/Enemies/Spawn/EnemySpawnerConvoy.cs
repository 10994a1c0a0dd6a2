/*
 * Spawns enemies in convoys: runs of evenly spaced enemies that alternate with random pauses.
 * AddDistanceFunctionCalls ties StartSpawn and StopSpawn to logical distances. StartSpawn draws
 * the first run size, hooks Update to the shared helper's per-frame update and prespawns. Each
 * time the countdown expires, CheckSpawn chooses between spawning, pausing and stopping and
 * returns the next interval. SpawnEnemy places one pooled enemy, pushed forward by how late it is.
 * Group must be set before spawning starts, since SpawnEnemy takes its prefabs from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using THUtils;
using RangeFloat = AdvancedInspector.RangeFloat;
using RangeInt = AdvancedInspector.RangeInt;

using _WildCity.Map;

namespace _WildCity.Enemies.Spawn
{
    public class EnemySpawnerConvoy : MapElement, ISpawner
    {        
        protected float _spawnDirection;
        protected RangeInt _spawnAmount;
        protected RangeFloat _pauseTime;

        private float _initialSpawnDelay;

        protected bool _spawnOnlyOnce;
        protected float _speedMultiplier;

        private RangeInt _spawnDistance;

        private bool _inPause;
        /// <summary>
        /// Enemies left in the current run; during a pause it is 1, so each pause takes exactly one
        /// CheckSpawn call.
        /// </summary>
        private int _amountRemaining;

        protected PathologicalGames.SpawnPool _pool;
        protected string _spawnGroupName;

        protected float _spawnTimeRemaining;

        protected bool _active = true;

        private bool _useTopEdgeForSpawnStop;
        private float _preSpawnEventTime;
        private bool _preSpawnTriggered;

        private MovingSpawnGroup _spawnGroup;

        /// <summary>
        /// Extra spacing between convoy enemies beyond one unit; CheckSpawn turns it into a time
        /// interval.
        /// </summary>
        private float _gapLength;

        private int _enemyPathLenght;

        /// <summary>
        /// The previous prefab, passed back to GetRandomItem on each pick.
        /// </summary>
        private GameObject _lastItem;

        protected Procedual.SectionDirection _sectionDirection;

        public void StartSpawningFromCurve()
        {
            StartSpawn();
        }

        public MovingSpawnGroup Group
        {
            get { return _spawnGroup; }
            set { _spawnGroup = value; }
        }

        public event Action PreSpawn;
        public event Action<MovingEnemyBase> Spawned;

        /// <summary>
        /// Only stores values and must run before StartSpawn.
        /// </summary>
        public void Init(float direction, _WildCity.Procedual.SectionDirection sectionDirection, RangeInt spawnAmount, int enemyPathLenght, RangeFloat pauseTime, float gapLength, float initialSpawnDelay, bool onlyOnce, float speedMultiplier, RangeInt spawnDistance, bool useTopEdgeForSpawnStop = false, float preSpawnEventTime = 0)
        {
            _preSpawnEventTime = preSpawnEventTime;
            _useTopEdgeForSpawnStop = useTopEdgeForSpawnStop;

            _spawnDirection = direction;
            _initialSpawnDelay = initialSpawnDelay;
            _spawnOnlyOnce = onlyOnce;
            _speedMultiplier = speedMultiplier;
            _spawnDistance = spawnDistance;
            _spawnAmount = spawnAmount;
            _pauseTime = pauseTime;
            _gapLength = gapLength;
            _enemyPathLenght = enemyPathLenght;
            _sectionDirection = sectionDirection;
        }

        public override bool IsWalkable
        {
            get { return true; }
        }

        public override void AddDistanceFunctionCalls(Action<int, Action, Edge> addFunction, bool addStartDistanceFunction, bool addStopDistanceFunction)
        {
            if (addStartDistanceFunction)
            {
                // Unlike in EnemySpawnerBase, a negative window start is not clamped here.
                addFunction(_spawnDistance.min + _logicalPositionAbsolute, StartSpawn, Edge.Top);
            }

            if (addStopDistanceFunction)
            {
                addFunction(_spawnDistance.max + _logicalPositionAbsolute, StopSpawn, _useTopEdgeForSpawnStop ? Edge.Top : Edge.Bottom);
            }
        }

        private void StartSpawn()
        {
            _pool = PathologicalGames.PoolManager.Pools["Enemies"];
            _spawnTimeRemaining = _initialSpawnDelay;
            // The first run is one larger than later runs, which are drawn without the +1; a draw
            // of 3 gives 4 enemies now and 3 per later run.
            _amountRemaining = _spawnAmount.RandomBetween(true) + 1;
            _spawnGroupName = UnityEngine.Random.Range(1000000, 10000000).ToString();
            _active = true;

            // This spawner is driven by the per-frame update, not the fixed update; StopSpawn
            // removes the hook.
            THUtils.SingletonAutoInstance<THUtils.Scripts.UnityUpdateHelper>.Instance.OnUpdate += Update;
            DoPrespawn();
        }

        private void StopSpawn()
        {
            _active = false;

            THUtils.SingletonAutoInstance<THUtils.Scripts.UnityUpdateHelper>.Instance.OnUpdate -= Update;
        }

        private void Update()
        {
            if (_active == false)
                return;

            _spawnTimeRemaining -= Time.deltaTime;

            if (_spawnTimeRemaining <= 0)
            {
                // the time past the spawn stays in the field while CheckSpawn spawns, then the next interval is added
                float timeTilNextSpawn;
                CheckSpawn(out timeTilNextSpawn);
                _spawnTimeRemaining += timeTilNextSpawn;
            }
        }

        /// <summary>
        /// Spawns enemies and advances each of them by every interval until spawning stops or the
        /// oldest enemy would reach its despawn point within the next interval. Pause steps add no
        /// enemy but still advance the others. The countdown stays at the initial delay, so live
        /// spawning resumes after that delay.
        /// </summary>
        private void DoPrespawn()
        {
            float travelTime = 0;

            List<MovingEnemyBase> spawned = new List<MovingEnemyBase>();
            float timeTilNextSpawn;

            do
            {
                MovingEnemyBase enemy = CheckSpawn(out timeTilNextSpawn);

                if (enemy != null)
                {
                    spawned.Add(enemy);
                }

                foreach (Enemies.MovingEnemyBase e in spawned)
                {
                    e.SimulateTime(timeTilNextSpawn);
                }
            } while (_active && (spawned.Count == 0 || spawned[0].TimeToDespawnPoint > timeTilNextSpawn));            
        }

        private MovingEnemyBase CheckSpawn(out float timeTilNextSpawn)
        {
            MovingEnemyBase spawned = null;
            // One-shot mode ends after the first run: once that run is used up, the spawner stops
            // and reports no wait.
            if (_spawnOnlyOnce && _amountRemaining == 0)
            {
                StopSpawn();
                timeTilNextSpawn = 0;
                return null;
            }

            // Enemy spacing is one unit plus the gap, divided by the speed multiplier; a gap of 1
            // and a multiplier of 2 give 1 s between enemies.
            timeTilNextSpawn = (1 + _gapLength) / _speedMultiplier;
            // A used-up run toggles the pause state: entering a pause waits a random pause time
            // without spawning, and leaving it draws a new run size.
            if (_amountRemaining == 0)
            {
                _inPause = !_inPause;                
                if (_inPause)
                {
                    _amountRemaining = 1;                    
                    timeTilNextSpawn = _pauseTime.RandomBetween();
                }
                else
                {
                    _amountRemaining = _spawnAmount.RandomBetween(true);
                }
            }

            if (!_inPause)
            {
                // In Update _spawnTimeRemaining is zero or below here, so its negation is how late
                // this spawn is, and SpawnEnemy turns that into a forward offset.
                spawned = SpawnEnemy(-_spawnTimeRemaining);
            }

            // Also decremented on pause steps, which brings the pause's 1 down to 0.
            _amountRemaining--;
            _preSpawnTriggered = false;

            // Raised on every call, with null on pause steps.
            OnSpawned(spawned);
            return spawned;
        }

        private MovingEnemyBase SpawnEnemy(float timeOffset)
        {
            _lastItem = _spawnGroup.GetRandomItem(_lastItem);
            // The unit vector for the yaw _spawnDirection, matching the Quaternion.Euler rotation
            // below, scaled by the time offset.
            Vector3 offset = new Vector3(Mathf.Sin(Mathf.Deg2Rad * _spawnDirection), 0, Mathf.Cos(Mathf.Deg2Rad * _spawnDirection)) * timeOffset;
            Transform enemy = _pool.Spawn(_lastItem, _worldPosition.AsVector3 + offset, Quaternion.Euler(0, _spawnDirection, 0));
            MovingEnemyBase movingEnemy = enemy.GetComponent<MovingEnemyBase>();
            movingEnemy.SetStartTimeOffset(timeOffset);
            movingEnemy.SetStartDirection(_spawnDirection);
            movingEnemy.SetSpeedMultiplier(_speedMultiplier);
            movingEnemy.SetSpawnGroupName(_spawnGroupName);
            movingEnemy.InitAndRun(_enemyPathLenght);

            return movingEnemy;
        }

        protected virtual void OnPreSpawn()
        {
            if (PreSpawn != null)
            {
                PreSpawn();
            }
        }

        protected virtual void OnSpawned(MovingEnemyBase enemy)
        {
            if (Spawned != null)
            {
                Spawned(enemy);
            }
        }
    }
}
