/*
 * Non-walkable tile element that blocks movement and can be smashed. Its visual is a BlockerPrefab
 * spawned lazily through distance functions and returned to the pool afterwards. When placed, it
 * registers itself as a collision object on its tile. A player touching it, or a heavier
 * destroyable object, destroys it: the element is removed from the map, and the prefab plays a
 * short fly-away animation before it is unspawned. Its weight comes from the spawned prefab, and
 * -1 means there is no prefab and no weight-based destruction.
 */
using System;
using System.Collections;
using PathologicalGames;
using _WildCity.Enemies;
using _WildCity.Procedual.GraphicsSections;
using THUtils;
using UnityEngine;

namespace _WildCity.Map
{
    public class MapElementBlocker : MapElement, ICollisionDestroyable, ICollisionObject
    {
        /// <summary>
        /// With hasGraphics false no distance functions are registered, so no prefab is spawned
        /// through them. customBlockerPrefab is passed to BlockerSettings together with the biome
        /// and the sidewalk flag.
        /// </summary>
        public MapElementBlocker(BiomeType biomeType, bool isSidewalk, bool hasGraphics = true, BlockerPrefab customBlockerPrefab = null, bool blockInviPlayer = false)
        {
            _biomeType = biomeType;
            _isSidewalk = isSidewalk;
            _hasGraphics = hasGraphics;
            _customBlockerPrefab = customBlockerPrefab;
            BlockInviPlayer = blockInviPlayer;
        }

        public override bool IsWalkable
        {
            get
            {
                return false;
            }
        }

        public override void AddDistanceFunctionCalls(Action<int, Action, Edge> addFunction, bool addStartDistanceFunction, bool addStopDistanceFunction)
        {
            if (_hasGraphics)
            {
                if (addStartDistanceFunction)
                {
                    addFunction(_logicalPositionAbsolute - 1, Activate, Edge.Top);
                }
                if (addStopDistanceFunction)
                {
                    addFunction(_logicalPositionAbsolute + 1, Deactivate, Edge.Bottom);
                }
            }
        }

        /// <summary>
        /// Spawns only when no instance exists, so repeated activation creates a single prefab.
        /// </summary>
        public virtual void Activate()
        {
            if (_blockerPrefabInstance == null)
            {
                _blockerPrefabInstance = ScriptableSingleton<BlockerSettings>.Instance.SpawnBlockerPrefab(_worldPosition, _biomeType, _isSidewalk, _customBlockerPrefab);
            }
        }

        protected void Deactivate()
        {
            // The Unity bool check also treats a destroyed object as absent; the field is cleared
            // either way.
            if (_blockerPrefabInstance)
            {
                _blockerPrefabInstance.Unspawn();
            }
            _blockerPrefabInstance = null;
        }

        /// <summary>
        /// Registration needs the world position, so base.SetPositions runs first; MapManager must
        /// already exist at this point.
        /// </summary>
        public override void SetPositions(Point worldPos, int logicalPos)
        {
            base.SetPositions(worldPos, logicalPos);
            Singleton<MapManager>.Instance.CollisionManualEnter(this, worldPos);
        }

        public CollisionObjectType CollisionObjectType
        {
            get
            {
                return CollisionObjectType.Blocker;
            }
        }

        /// <summary>
        /// Without a spawned prefab the blocker reacts to nothing. Otherwise the player destroys
        /// it, or a destroyable object with a strictly larger weight does: a blocker of weight 2
        /// falls to weight 3 but not to weight 2. It never refuses entry.
        /// </summary>
        public virtual bool CollisionObjectEntered(ICollisionObject other)
        {
            if (_blockerPrefabInstance == null)
            {
                return true;
            }
            if (other.CollisionObjectType == CollisionObjectType.Player)
            {
                DestroyBlocker();
            }
            ICollisionDestroyable collisionDestroyable = other as ICollisionDestroyable;
            if (collisionDestroyable != null && IsEnemyDestructionAllowed(collisionDestroyable) && Weight < collisionDestroyable.Weight)
            {
                DestroyBlocker();
            }
            return true;
        }

        /// <summary>
        /// Runs only once because of _isDestroyed. The element leaves the map immediately, while
        /// the prefab animates on its own coroutine.
        /// </summary>
        protected void DestroyBlocker()
        {
            if (_isDestroyed)
            {
                return;
            }
            _isDestroyed = true;
            if (_blockerPrefabInstance != null)
            {
                _blockerPrefabInstance.StartCoroutine(DestroyAnim());
            }
            Singleton<MapManager>.Instance.CollisionManualLeave(this, _worldPosition);
            Singleton<MapManager>.Instance.RemoveElement(this, _worldPosition);
        }

        /// <summary>
        /// With fewer than two curve keys there is nothing to animate, so the prefab is returned at
        /// once. Otherwise the animation lasts until the time of the last key. The prefab drifts at
        /// a random XZ speed within plus or minus DestructionRandomXZ per second, while its height
        /// adds DestructionY evaluated at the current time. MoveTowards clamps time, so the final
        /// frame evaluates the curve end exactly.
        /// </summary>
        private IEnumerator DestroyAnim()
        {
            if (_blockerPrefabInstance.DestructionY.keys.Length < 2)
            {
                _blockerPrefabInstance.Unspawn();
                yield break;
            }
            float totalTime = System.Linq.Enumerable.Last(_blockerPrefabInstance.DestructionY.keys).time;
            float time = 0f;
            Vector3 startPos = _blockerPrefabInstance.transform.position;
            float x = UnityEngine.Random.Range(-_blockerPrefabInstance.DestructionRandomXZ, _blockerPrefabInstance.DestructionRandomXZ);
            float z = UnityEngine.Random.Range(-_blockerPrefabInstance.DestructionRandomXZ, _blockerPrefabInstance.DestructionRandomXZ);
            while (time < totalTime)
            {
                time = Mathf.MoveTowards(time, totalTime, Time.deltaTime);
                startPos.x += x * Time.deltaTime;
                startPos.z += z * Time.deltaTime;
                Vector3 pos = startPos;
                pos.y += _blockerPrefabInstance.DestructionY.Evaluate(time);
                _blockerPrefabInstance.transform.position = pos;
                yield return null;
            }
            _blockerPrefabInstance.Unspawn();
            _blockerPrefabInstance = null;
            yield break;
        }

        /// <summary>
        /// A negative weight on either side, such as -1 from a blocker with no prefab, rules out
        /// weight-based destruction.
        /// </summary>
        private bool IsEnemyDestructionAllowed(ICollisionDestroyable other)
        {
            if (Weight < 0 || other.Weight < 0)
            {
                return false;
            }
            return true;
        }

        public void CollisionObjectLeft(ICollisionObject other)
        {
        }

        public void CollisionObjectReachedCenter(ICollisionObject other)
        {
        }

        public void CollisionObjectTryLeft(ICollisionObject other)
        {
        }

        public void FrontEnteredNewTile(Point point)
        {
        }

        /// <summary>
        /// Returns -1 when no prefab instance is spawned.
        /// </summary>
        public int Weight
        {
            get
            {
                if (_blockerPrefabInstance == null)
                {
                    return -1;
                }
                return _blockerPrefabInstance.Weight;
            }
        }

        public bool DestroyOtherSpawnCoin
        {
            get
            {
                return false;
            }
        }

        public string SpawnerName { get; private set; }

        public bool HurtPlayer
        {
            get
            {
                return true;
            }
        }

        private readonly BiomeType _biomeType;

        private readonly bool _isSidewalk;

        private readonly bool _hasGraphics;

        /// <summary>
        /// Null while inactive, and after the destroy animation finishes.
        /// </summary>
        public BlockerPrefab _blockerPrefabInstance;

        private bool _isDestroyed;

        private BlockerPrefab _customBlockerPrefab;

        public readonly bool BlockInviPlayer;
    }
}
