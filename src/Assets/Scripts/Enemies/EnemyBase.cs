/*
 * Base enemy that resolves map collisions by weight and can kill the player. Init and
 * DestroyObject pair up to start and stop child particle spawners and return the enemy to the
 * "Enemies" pool. Tile-centre notifications are filtered so subclasses see each new tile once.
 */
using ProceduralToolkit;
using UnityEngine;
using PathologicalGames;
using Point = _WildCity.Map.Point;
using THUtils;
using AdvancedInspector;

namespace _WildCity.Enemies
{
    public abstract class EnemyBase : MonoBehaviour, Map.ICenterReachedNotify, Map.ICollisionObject
    {
        [SerializeField]
        [Tab(InspectorTab.Generic)]
        protected int _weight;
        [SerializeField]
        [Tab(InspectorTab.Generic)]
        protected DeathAnims _playerDeathAnimTrigger;
        [SerializeField]
        [Tab(InspectorTab.Generic)]
        private KillReason _enemyType;

        /// <summary>
        /// Set by SetDestroyed and never cleared here; once true, the enemy no longer harms the
        /// player.
        /// </summary>
        protected bool _destroyed;

        /// <summary>
        /// Null or empty means no group; enemies from the same named group never destroy each
        /// other.
        /// </summary>
        protected string _spawnerName = null;

        public virtual Map.CollisionObjectType CollisionObjectType
        {
            get { return Map.CollisionObjectType.MovingEnemy; }
        }


        public bool Destroyed
        {
            get { return _destroyed; }
        }

        public int Weight
        {
            get { return _weight; }
        }

        private Point _lastCenterPoint;
        private bool _hurtPlayer = true;
        private bool _init;

        public bool HurtPlayer
        {
            get { return _hurtPlayer; }
            set { _hurtPlayer = value; }
        }

        [Tab(InspectorTab.Generic), SerializeField]
        private bool _destroyOtherSpawnCoin = false;

        public bool DestroyOtherSpawnCoin
        {
            get { return _destroyOtherSpawnCoin; }
        }

        public void SetSpawnGroupName(string name)
        {
            _spawnerName = name;
        }

        /// <summary>
        /// Returns false only when a heavier destroyable destroys this enemy, for example weight 10
        /// against 20; equal weights destroy neither.
        /// </summary>
        public virtual bool CollisionObjectEntered(Map.ICollisionObject other)
        {
            var cd = other as ICollisionDestroyable;
            if (cd != null && IsEnemyDestructionAllowed(cd))
            {
                if (Weight < cd.Weight)
                {
                    SetDestroyed();
                    if (cd.DestroyOtherSpawnCoin)
                    {
                        // Random.Range(0, 100) yields 0..99, so 70 of 100 values pass and one coin
                        // is requested 70% of the time; otherwise the argument is 0.
                        CoinSpawner.Instance.SpawnCoin(transform.position, Random.Range(0, 100) >= 30 ? 1 : 0);
                    }
                    return false;
                }
            }

            // ReSharper disable once ConvertIfToOrExpression
            if (other.CollisionObjectType == Map.CollisionObjectType.Player && HurtPlayer && !_destroyed)
            {
                // If Die reports false, this enemy is marked destroyed instead.
                if (!Player.Instance.Die(_enemyType, _playerDeathAnimTrigger))
                {
                    SetDestroyed();
                }
            }

            return true;
        }

        public virtual void CollisionObjectLeft(Map.ICollisionObject other)
        {
        }

        public virtual void SetDestroyed()
        {
            _destroyed = true;
        }

        public void CollisionObjectReachedCenter(Map.ICollisionObject other)
        {
        }

        public void CollisionObjectTryLeft(Map.ICollisionObject other)
        {
        }

        /// <summary>
        /// Repeated reports for the same tile call CenterReached once; the point is stored on every
        /// call.
        /// </summary>
        public void ObjectCenterReached(Point point)
        {
            if (point != _lastCenterPoint)
            {
                CenterReached(point);
            }
            _lastCenterPoint = point;
        }

        protected virtual void CenterReached(Point point)
        {
        }

        public virtual void FrontEnteredNewTile(Point point)
        {
        }

        public virtual void DestroyObject()
        {
            // Spawners are stopped only if Init started them; resetting _init lets the next Init
            // start them again.
            if (_init)
            {
                foreach (var ps in GetComponentsInChildren<ParticleSpawner>())
                {
                    ps.Stop();
                }
            }
            _init = false;
            // The IsSpawned check skips despawning an instance this pool does not currently hold.
            if (PoolManager.Pools["Enemies"].IsSpawned(transform))
            {
                PoolManager.Pools["Enemies"].Despawn(transform);
            }
        }

        /// <summary>
        /// distanceToMove is not read here; the guard keeps a second call from restarting the
        /// spawners.
        /// </summary>
        protected virtual void Init(int distanceToMove)
        {
            if (_init)
            {
                return;
            }

            _init = true;
            foreach (var ps in GetComponentsInChildren<ParticleSpawner>())
            {
                ps.Start();
            }
        }

        private bool IsEnemyDestructionAllowed(ICollisionDestroyable other)
        {
            // A negative weight on either side disables weight-based destruction entirely.
            if (Weight < 0 || other.Weight < 0)
            {
                return false;
            }

            // A missing group name on either side allows destruction; otherwise it requires
            // different groups.
            if (string.IsNullOrEmpty(_spawnerName))
            {
                return true;
            }

            if (string.IsNullOrEmpty(other.SpawnerName))
            {
                return true;
            }

            return _spawnerName != other.SpawnerName;
        }
    }
}
