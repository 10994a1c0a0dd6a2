/*
 * Spawns hordes: each timed spawn places a grid of pooled enemies, one row per lane, each row a
 * random number of enemies deep. Timing, prespawning and events come from EnemySpawnerBase.
 * SetPositions computes a point offset across the lanes, where SpawnMiddle and the optional audio
 * enemy are placed; neither of them hurts the player. Every grid enemy gets the spawner's
 * direction, section direction, speed, group name and path length, plus a small random graphic
 * offset.
 */
using System.Collections.Generic;
using UnityEngine;
using THUtils;
using RangeFloat = AdvancedInspector.RangeFloat;
using RangeInt = AdvancedInspector.RangeInt;

using _WildCity.Map;
using _WildCity.Procedual;

namespace _WildCity.Enemies.Spawn
{    
    public class EnemySpawnerHorde : EnemySpawnerBase
    {
        protected MovingSpawnGroup _spawnGroup;
        protected GameObject _lastItem;

        private bool _didSpawn;

        private int _lanes;

        private RangeInt _hordeLength;

        private bool _spawnFromLeft;

        private Vector3 _prespawnPosition;

        private MovingEnemyBase _audioPrefab;

        public MovingSpawnGroup Group
        {
            get { return _spawnGroup; }
            set { _spawnGroup = value; }
        }

        /// <summary>
        /// The lane fields are set before the base Init; the audio prefab may be null, and then no
        /// audio enemy is spawned.
        /// </summary>
        public void Init(float direction, _WildCity.Procedual.SectionDirection sectionDirection, RangeFloat spawnTime, int enemyPathLenght, float initialSpawnDelay, bool onlyOnce, float speedMultiplier, RangeInt spawnDistance, int lanes, RangeInt hordeLength, bool spawnFromLeft, bool useTopEdgeForSpawnStop = false, float preSpawnEventTime = 0, MovingEnemyBase audioEnemyPrefab = null)
        {
            _spawnFromLeft = spawnFromLeft;
            _hordeLength = hordeLength;
            _lanes = lanes;
            Init(direction, sectionDirection, spawnTime, enemyPathLenght, initialSpawnDelay, onlyOnce, speedMultiplier, spawnDistance, useTopEdgeForSpawnStop, preSpawnEventTime);
            _audioPrefab = audioEnemyPrefab;
        }

        /// <summary>
        /// Reads _lanes and _sectionDirection, so Init must run first. The offset is half the lane
        /// count along the lane axis; for example, 3 lanes on a horizontal section give +1.5 on x.
        /// </summary>
        public override void SetPositions(Point worldPos, int logicalPos)
        {
            base.SetPositions(worldPos, logicalPos);
            float offsetToLeftEdge = _lanes / 2f;
            Vector3 offsetBetweenLanes = Vector3.zero;

            if (_sectionDirection == Procedual.SectionDirection.Horizontal)
                offsetBetweenLanes.x = offsetToLeftEdge;
            else
                offsetBetweenLanes.z = offsetToLeftEdge;

            _prespawnPosition = _worldPosition + offsetBetweenLanes;
        }

        protected override List<MovingEnemyBase> Spawn()
        {
            List<MovingEnemyBase> spawned = new List<MovingEnemyBase>();

            var spawnPos = _worldPosition.AsVector3;
            // One horde length is drawn per Spawn, and every lane shares it.
            int hordeLength = _hordeLength.RandomBetween();

            for (int lane = 0; lane < _lanes; lane++)
            {
                for (int groupIndex = 0; groupIndex < hordeLength; groupIndex++)
                {
                    // With more than two lanes, the outer lanes skip index 0 and start one step
                    // back; 3 lanes with a length of 4 give 3 + 4 + 3 = 10 enemies.
                    if (_lanes > 2)
                    {                        
                        // Iterate by 1 if it's not a standard pathway
                        if (lane == 0 || lane == _lanes - 1)
                        {
                            if (groupIndex == 0)
                            {
                                groupIndex++;
                            }  
                        }
                    }

                    Vector3 offsetBetweenGroups = new Vector3(lane, 0, groupIndex);
                    
                    // On horizontal sections lanes lie along x and depth along z, which is
                    // positive when spawning from the left. On other sections lanes lie along z
                    // and depth along x, which is negative when spawning from the left.
                    if (_sectionDirection == Procedual.SectionDirection.Horizontal)
                    {
                        offsetBetweenGroups.x = lane;
                        if(_spawnFromLeft)
                            offsetBetweenGroups.z = groupIndex;
                        else
                            offsetBetweenGroups.z = -groupIndex;
                    }
                    else
                    {
                        offsetBetweenGroups.z = lane;
                        if (_spawnFromLeft)
                            offsetBetweenGroups.x = -groupIndex;
                        else
                            offsetBetweenGroups.x = groupIndex;
                    }
                    // The previous prefab is passed back into each random pick.
                    _lastItem = _spawnGroup.GetRandomItem(_lastItem);
                    Transform enemy = _pool.Spawn(_lastItem, spawnPos + offsetBetweenGroups, Quaternion.Euler(0, _spawnDirection, 0));

                    MovingEnemyBase movingEnemy = enemy.GetComponent<MovingEnemyBase>();

                    movingEnemy.SetStartDirection(_spawnDirection);
                    movingEnemy.SetSectionDirection(_sectionDirection);
                    movingEnemy.SetSpeedMultiplier(_speedMultiplier);
                    movingEnemy.SetSpawnGroupName(_spawnGroupName);
                    movingEnemy.InitAndRun(_enemyPathLenght);
                    // Copied from the virtual HurtPlayer, so subclasses decide whether horde
                    // members harm the player.
                    movingEnemy.HurtPlayer = HurtPlayer;

                    // Horizontal jitter of up to 0.15 units, with the vertical part zeroed.
                    Vector3 offset = UnityEngine.Random.insideUnitSphere * 0.15f;
                    offset.y = 0;
                    movingEnemy.SetGraphicOffset(offset);

                    spawned.Add(movingEnemy);
                }
            }

            // Runs once per horde, after every lane is filled.
            SpawnAudio(_audioPrefab);

            return spawned;
        }

        /// <summary>
        /// Spawns one enemy of the caller's choice at the lane-offset point; it needs _pool, which
        /// is only set once StartSpawn has run.
        /// </summary>
        public void SpawnMiddle(MovingEnemyBase preSpawningPrefab)
        {            
            Transform enemy = _pool.Spawn(preSpawningPrefab.transform, _prespawnPosition, Quaternion.Euler(0, _spawnDirection, 0));

            MovingEnemyBase movingEnemy = enemy.GetComponent<MovingEnemyBase>();

            movingEnemy.SetStartDirection(_spawnDirection);
            movingEnemy.SetSectionDirection(_sectionDirection);
            movingEnemy.SetSpeedMultiplier(_speedMultiplier);
            movingEnemy.SetSpawnGroupName(_spawnGroupName);
            movingEnemy.InitAndRun(_enemyPathLenght);
            movingEnemy.HurtPlayer = false;
        }
        private void SpawnAudio(MovingEnemyBase preSpawningPrefab)
        {
            if (preSpawningPrefab == null)
                return;

            Transform enemy = _pool.Spawn(preSpawningPrefab.transform, _prespawnPosition, Quaternion.Euler(0, _spawnDirection, 0));

            MovingEnemyBase movingEnemy = enemy.GetComponent<MovingEnemyBase>();

            movingEnemy.SetStartDirection(_spawnDirection);
            movingEnemy.SetSectionDirection(_sectionDirection);
            movingEnemy.SetSpeedMultiplier(_speedMultiplier);
            movingEnemy.SetSpawnGroupName(_spawnGroupName);
            movingEnemy.InitAndRun(_enemyPathLenght);
            movingEnemy.HurtPlayer = false;
        }
    }
}
