/*
 * Map element that shows a pooled ape model only around its own position. It spawns the prefab
 * from the "Objects" pool one logical position before its own and despawns it one position after.
 * The spawned Animator receives the push and receive triggers, so AnimPush and AnimReceive need
 * the ape to be active.
 */
using System;
using PathologicalGames;
using _WildCity.Procedual;
using THUtils;
using UnityEngine;

namespace _WildCity.Map
{
    public class MapElementApeRollerApe : MapElement, IPrefabSpawnable
    {
        private GameObject _prefab;
        private GameObject _apeInstance;
        private Animator _animator;
        /// <summary>
        /// Y rotation in degrees applied at spawn time; it must be set through
        /// SetRotationOffsetAbsolute before Activate runs.
        /// </summary>
        private int _rotationOffset;

        public override bool IsWalkable
        {
            get
            {
                return false;
            }
        }

        public override void AddDistanceFunctionCalls(Action<int, Action, Edge> addFunction, bool addStartDistanceFunction, bool addStopDistanceFunction)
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

        private void Deactivate()
        {
            Despawn();
        }

        private void Despawn()
        {
            // The instance is cleared after despawning, so a second Deactivate does nothing.
            if (_apeInstance != null)
            {
                PoolManager.Pools["Objects"].Despawn(_apeInstance.transform);
                _apeInstance = null;
            }
        }

        private void Activate()
        {
            _apeInstance = PoolManager.Pools["Objects"].Spawn(_prefab.transform, _worldPosition.AsVector3, Quaternion.Euler(0f, _rotationOffset, 0f)).gameObject;
            _animator = _apeInstance.GetComponentInChildren<Animator>();
        }

        public void AnimPush()
        {
            _animator.SetTrigger("push");
        }

        public void AnimReceive()
        {
            _animator.SetTrigger("receive");
        }

        public void SetRotationOffsetAbsolute(int offset)
        {
            _rotationOffset = offset;
        }

        /// <summary>
        /// Only the prefab is kept; the sound and direction arguments are ignored.
        /// </summary>
        public void SetPrefab(GameObject prefab, AudioClip collectionSound, SectionDirection direction)
        {
            _prefab = prefab;
        }
    }
}
