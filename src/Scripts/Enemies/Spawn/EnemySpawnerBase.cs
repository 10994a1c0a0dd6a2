/*
 * Spawns enemies at random intervals while the player is inside a distance window.
 * AddDistanceFunctionCalls registers StartSpawn and StopSpawn at logical distances. StartSpawn
 * takes the "Enemies" pool, hooks FixedUpdate to the shared update helper and prespawns enemies,
 * advancing them in simulated time as if spawning had already been running. FixedUpdate counts the
 * interval down, raises PreSpawn shortly before each spawn, calls the subclass's Spawn and then
 * raises Spawned for each enemy. StopSpawn unhooks the update; subclasses supply Spawn and can set
 * the speed, distance and prespawn fields.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using RangeFloat = AdvancedInspector.RangeFloat;
using RangeInt = AdvancedInspector.RangeInt;

using _WildCity.Map;
using _WildCity.Procedual;

namespace _WildCity.Enemies.Spawn
{
    public abstract class EnemySpawnerBase : MapElement, ISpawner
    {
        public override bool IsWalkable
        {
            get { return true; }
        }

        protected float _spawnDirection;
        protected RangeFloat _spawnTime;

        private float _initialSpawnDelay;

        protected bool _spawnOnlyOnce;
        protected float _speedMultiplier;
        protected float _speedMultiplierMax;

        protected bool _prespawnFixedDistance;       
        
        private RangeInt _spawnDistance;

        protected float _distanceFromStreet;

        protected PathologicalGames.SpawnPool _pool;
        protected string _spawnGroupName;

        private float _spawnTimeRemaining;

        private bool _active = true;

        private bool _useTopEdgeForSpawnStop;

        protected int _enemyPathLenght;

        private float _preSpawnEventTime;
        private bool _preSpawnTriggered;
        /// <summary>
        /// A value of -1, or anything at or below zero, means no fixed prespawn distance; with
        /// _prespawnFixedDistance set, PrespawnEnemies then spawns nothing.
        /// </summary>
        protected float _prespawnDistance = -1;

        protected Procedual.SectionDirection _sectionDirection;      

        public event Action PreSpawn;
        public event Action<MovingEnemyBase> Spawned;

        /// <summary>
        /// EnemySpawnerHorde copies this onto each enemy it spawns, so a subclass can override it
        /// to spawn harmless enemies.
        /// </summary>
        protected virtual bool HurtPlayer { get { return true; } }

        /// <summary>
        /// Only stores values and must run before StartSpawn; AddDistanceFunctionCalls reads the
        /// spawn distance window later.
        /// </summary>
        public void Init(float direction, _WildCity.Procedual.SectionDirection sectionDirection, RangeFloat spawnTime, int enemyPathLenght, float initialSpawnDelay, bool onlyOnce, float speedMultiplier, RangeInt spawnDistance, bool useTopEdgeForSpawnStop = false, float preSpawnEventTime = 0)
        {
            _preSpawnEventTime = preSpawnEventTime;
            _useTopEdgeForSpawnStop = useTopEdgeForSpawnStop;

            _spawnDirection = direction;
            _sectionDirection = sectionDirection;

            _spawnTime = spawnTime;
            _initialSpawnDelay = initialSpawnDelay;
            _spawnOnlyOnce = onlyOnce;
            _speedMultiplier = speedMultiplier;
            _spawnDistance = spawnDistance;

            _enemyPathLenght = enemyPathLenght;
        }

        public override void AddDistanceFunctionCalls(Action<int, Action, Edge> addFunction, bool addStartFunc, bool addStopFunc)
        {
            if (addStartFunc)
            {
                // A negative window start is clamped to 0, so spawning never starts before the
                // element's own position; for example, min -5 and max 30 at position 100 register
                // the start at 100 and the stop at 130.
                addFunction(Mathf.Max(_spawnDistance.min,0) + _logicalPositionAbsolute, StartSpawn, Edge.Top);
            }

            if (addStopFunc)
            {
                addFunction(_spawnDistance.max + _logicalPositionAbsolute, StopSpawn, _useTopEdgeForSpawnStop ? Edge.Top : Edge.Bottom);
            }
        }

        protected void StartSpawn()
        {
            // Each activation gets its own pool lookup and a fresh 7-digit group name, because
            // Random.Range on ints excludes the upper bound.
            _pool = PathologicalGames.PoolManager.Pools["Enemies"];
            _spawnTimeRemaining = 0;
            _spawnGroupName = UnityEngine.Random.Range(1000000, 10000000).ToString();
            _active = true;

            // Hooked before prespawning; only StopSpawn removes it, and until then the helper
            // keeps calling FixedUpdate.
            THUtils.SingletonAutoInstance<THUtils.Scripts.UnityUpdateHelper>.Instance.OnFixedUpdate += FixedUpdate;

            PrespawnEnemies();
            // PrespawnEnemies zeroes _initialSpawnDelay once it passes its distance check, so this
            // delay only takes effect when that method returned early.
            if (_initialSpawnDelay > 0)
            {
                _spawnTimeRemaining = _initialSpawnDelay;
            }
        }

        public void StartSpawningFromCurve()
        {
            StartSpawn();
        }

        private void StopSpawn()
        {
            _active = false;

            THUtils.SingletonAutoInstance<THUtils.Scripts.UnityUpdateHelper>.Instance.OnFixedUpdate -= FixedUpdate;
        }

        private void FixedUpdate()
        {
            if (_active == false)
                return;

            // Large steps are only logged; the countdown still uses the full delta.
            if(Time.deltaTime > 0.2f)
            {
                Debug.Log("delta time too big");
            }

            _spawnTimeRemaining -= Time.deltaTime;

            // Fires once per interval, when the time left first drops to _preSpawnEventTime or
            // below; the next spawn resets the flag.
            if(_preSpawnEventTime > 0 && !_preSpawnTriggered && _spawnTimeRemaining <= _preSpawnEventTime)
            {
                _preSpawnTriggered = true;
                OnPreSpawn();
            }

            if (_spawnTimeRemaining <= 0)
            {
                _preSpawnTriggered = false;
                List<MovingEnemyBase> spawned = Spawn();
                // Any overshoot below zero is discarded, and the next interval starts fresh from
                // the random draw.
                _spawnTimeRemaining = CalculateNextSpawnTime();

                // The spawner stops before Spawned is raised, so handlers already see it inactive.
                if (_spawnOnlyOnce)
                {
                    StopSpawn();
                }

                foreach (MovingEnemyBase e in spawned)
                {
                    OnSpawned(e);
                }
            }
        }

        protected abstract List<MovingEnemyBase> Spawn();

        /// <summary>
        /// Spawns batches repeatedly and advances them in simulated time until the total covers the
        /// travel time along the path. Example: path length 20, speed multiplier 2, no delay and
        /// every interval 3 give a travel time of 10. Batches spawn with 10, 7, 4 and 1 left. After
        /// the fourth, the next interval of 3 exceeds 1, so all enemies advance by 1, the first
        /// having moved 10 in total, and the countdown continues at 2.
        /// </summary>
        private void PrespawnEnemies()
        {
            List<MovingEnemyBase> spawned = new List<MovingEnemyBase>();

            float travelTime;

            if (_prespawnFixedDistance)
            {
                if (_prespawnDistance <= 0)
                    return;

                // Fixed-distance mode divides by _speedMultiplierMax, a field that only subclasses
                // assign.
                travelTime = _prespawnDistance / _speedMultiplierMax;
            }
            else
            {
                travelTime = (_enemyPathLenght / _speedMultiplier);
            }

            // An initial delay shortens the simulated history instead of delaying the first spawn;
            // it is zeroed so that StartSpawn does not apply it again.
            travelTime -= _initialSpawnDelay;
            _initialSpawnDelay = 0;

            travelTime += _distanceFromStreet / _speedMultiplier;

            while (true)
            {
                // On the first pass _spawnTimeRemaining is 0, as StartSpawn set it.
                travelTime -= _spawnTimeRemaining;

                List<MovingEnemyBase> newSpawned = Spawn();                 
                foreach (MovingEnemyBase e in newSpawned)
                {
                    OnSpawned(e);
                }

                spawned.AddRange(newSpawned);

                // A one-shot spawner gets a single batch, which is not simulated forward, and then
                // stops.
                if (_spawnOnlyOnce)
                {
                    StopSpawn();
                    return;
                }

                _spawnTimeRemaining = CalculateNextSpawnTime();

                // Once more than 100 enemies exist, the loop ends whatever the remaining travel
                // time.
                if (spawned.Count > 100 || _spawnTimeRemaining > travelTime)
                {
                    _spawnTimeRemaining -= travelTime;
                    foreach (MovingEnemyBase enemy in spawned)
                    {
                        enemy.SimulateTime(travelTime);
                    }
                    break;
                }

                foreach (MovingEnemyBase enemy in spawned)
                {
                    enemy.SimulateTime(_spawnTimeRemaining);
                }
            }
        }

        /// <summary>
        /// A uniform random float between the two range ends.
        /// </summary>
        private float CalculateNextSpawnTime()
        {
            return UnityEngine.Random.Range(_spawnTime.min, _spawnTime.max);
        }

        private bool CheckContinuePreSpawn(List<MovingEnemyBase> spawned, float nextSpawnTime)
        {
            if (_prespawnDistance > 0)
            {
                return spawned[0].DistanceTraveled < _prespawnDistance;
            }
            else
            {
                return spawned[0].TimeToDespawnPoint > nextSpawnTime;
            }
        }

        /// <summary>
        /// Virtual so subclasses can react; the null check covers the case of no subscribers.
        /// </summary>
        protected virtual void OnPreSpawn()
        {
            if(PreSpawn != null)
            {
                PreSpawn();
            }
        }

        protected virtual void OnSpawned(MovingEnemyBase spawned)
        {
            if(Spawned != null)
            {
                Spawned(spawned);
            }
        }
    }
}
