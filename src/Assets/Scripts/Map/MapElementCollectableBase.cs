/*
 * Shared behaviour for pickups that need a pooled model within one logical position of their tile.
 * When the player touches one, it plays the collection sound and runs the subclass's OnCollected.
 * It then leaves the collision system, is removed from the map and despawns its model.
 * CollectedExternal is a second exit for callers that take the model and sound themselves. After
 * it runs, the element is off the map and no longer despawns that model itself.
 */
using DG.Tweening;
using PathologicalGames;
using THUtils;
using UnityEngine;

namespace _WildCity.Map
{
    public abstract class MapElementCollectableBase : MapElement, IPrefabSpawnable, ICollisionObject
    {
        private GameObject _prefab;
        /// <summary>
        /// This is protected so subclasses can move and tween the model in OnSpawn. Null means
        /// nothing is spawned.
        /// </summary>
        protected GameObject _spawned;
        private AudioClip _collectionSound;

#region IPrefabSpawnable

        /// <summary>
        /// The direction argument is ignored, so collectables never rotate with their section.
        /// </summary>
        public void SetPrefab(GameObject prefab, AudioClip collectionSound, _WildCity.Procedual.SectionDirection direction)
        {
            _collectionSound = collectionSound;
            _prefab = prefab;
        }

#endregion

        public override bool IsWalkable
        {
            get { return true;
            }
        }

        public override void AddDistanceFunctionCalls(System.Action<int, System.Action, Edge> addFunction, bool addStartDistanceFunction, bool addStopDistanceFunction)
        {
            if (addStartDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute - 1, Activate, Edge.Top);
            if (addStopDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute + 1, Deactivate, Edge.Bottom);
        }

        private void Deactivate()
        {
            Despawn();
        }

        private void Despawn()
        {
            // The null check makes Despawn safe to repeat. Collection despawns first, and the
            // later Deactivate then finds nothing left to do.
            if (_spawned != null)
            {
                // a jump from a burst box still playing ends here, not on the pooled object's next use
                _spawned.transform.DOKill(true);
                PoolManager.Pools["Objects"].Despawn(_spawned.transform);
                _spawned = null;
            }
        }

        private void Activate()
        {
            _spawned =
                PoolManager.Pools["Objects"].Spawn(_prefab.transform, _worldPosition, Quaternion.identity).
                    gameObject;

            // The subclass hook runs only after _spawned is set, so OnSpawn can rely on it.
            OnSpawn();
        }

        protected virtual void OnSpawn()
        {

        }

#region ICollisionObject

        /// <summary>
        /// Every subclass, the diamond included, reports itself as the Coin type.
        /// </summary>
        public CollisionObjectType CollisionObjectType { get { return CollisionObjectType.Coin; } }

        public bool CollisionObjectEntered(ICollisionObject other)
        {
            if (other.CollisionObjectType == CollisionObjectType.Player)
            {
                Singleton<AudioManager>.Instance.PlayEffect(_collectionSound);

                OnCollected();

                // It leaves the collision system and the map before despawning, so the element
                // cannot be hit again.
                Singleton<MapManager>.Instance.CollisionManualLeave(this, _worldPosition);
                Singleton<MapManager>.Instance.RemoveElement(this, _worldPosition);
                // Despawn
                Despawn();
            }
            return true;
        }

        protected abstract void OnCollected();

        /// <summary>
        /// This skips the sound and OnCollected and returns the model and clip to the caller. Since
        /// _spawned is cleared, Deactivate will not despawn the model, and the caller must return
        /// it to the pool. If nothing was spawned it returns null but still outputs the sound.
        /// </summary>
        public GameObject CollectedExternal(out AudioClip collectSound)
        {
            var spawnedObject = _spawned;
			
            if (_spawned != null)
            {
                Singleton<MapManager>.Instance.CollisionManualLeave(this, _worldPosition);
                Singleton<MapManager>.Instance.RemoveElement(this, _worldPosition);
                _spawned = null;
            }

            collectSound = _collectionSound;

            return spawnedObject;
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

#endregion
    }
}
