/*
 * Spawns a peacock from the "Objects" pool one position before this element and despawns it one
 * position after. Activate keeps the instance's Animator so that TriggerPreSpawn and TriggerSpawn
 * can drive its animation. SetPrefab and SetRotationOffset must run before Activate, and the
 * triggers do nothing until Activate has found an Animator.
 */
using PathologicalGames;
using UnityEngine;

namespace _WildCity.Map
{
    public class MapElementPeacock : MapElement, IPrefabSpawnable
    {
        private GameObject _prefab;
        private GameObject _peacockInstance;
        private Animator _animator;

        private int _rotationOffset;

#region IPrefabSpawnable

        /// <summary>
        /// Stores the prefab that Activate spawns, so this must be called before activation.
        /// </summary>
        public void SetPrefab(GameObject prefab, AudioClip collectionSound, _WildCity.Procedual.SectionDirection direction)
        {
            _prefab = prefab;
        }

#endregion

        public override bool IsWalkable
        {
            get { return true; }
        }

        public override void AddDistanceFunctionCalls(System.Action<int, System.Action, Edge> addFunction, bool addStartDistanceFunction, bool addStopDistanceFunction)
        {
            // Registers the same pattern as the other map elements: for position 10, the peacock
            // spawns at 9 and despawns at 11.
            if (addStartDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute - 1, Activate, Edge.Top);
            if (addStopDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute + 1, Deactivate, Edge.Bottom);
        }

        private void Deactivate()
        {
            Despawn();
        }

        private void Despawn()
        {
            if (_peacockInstance != null)
            {
                PoolManager.Pools["Objects"].Despawn(_peacockInstance.transform);
                _peacockInstance = null;
            }
        }

        private void Activate()
        {
            _peacockInstance =
                PoolManager.Pools["Objects"].Spawn(_prefab.transform, _worldPosition,
                    Quaternion.Euler(0, _rotationOffset, 0))
                    .gameObject;
            // The search covers the prefab's children; if no Animator is found, this stays null
            // and both triggers skip their work.
            _animator = _peacockInstance.GetComponentInChildren<Animator>();
        }

        public void TriggerPreSpawn()
        {
            if (_animator != null)
            {
                // Resetting Spawn first clears any pending Spawn trigger, so PreSpawn is not
                // followed straight away by a stale Spawn.
                _animator.ResetTrigger("Spawn");
                _animator.SetTrigger("PreSpawn");
            }
        }

        public void TriggerSpawn()
        {
            if (_animator != null)
            {
                _animator.SetTrigger("Spawn");
            }
        }

        public void SetRotationOffset(int offset)
        {
            // The offset is read only in Activate, so it affects only peacocks spawned after this
            // call.
            _rotationOffset = offset;
        }
    }
}
