/*
 * A timed map obstacle that switches between a passable safe state and a blocking state. When the
 * map reaches it, Activate spawns both pooled models and hooks Update into the per-frame event.
 * Deactivate unhooks it and returns both models to the pool. Update counts down the current phase
 * and shakes the safe model just before it blocks. When the timer runs out it flips the state and
 * kills the player if they are still standing on the tile. The collision callbacks only keep
 * _playerOnMe current for that check.
 */
using System;
using AdvancedInspector;
using THUtils;
using THUtils.Scripts;
using UnityEngine;

namespace _WildCity.Map
{
    public class MapElementBlockerTimed : MapElement, ICollisionObject
    {
        private GameObject _blockObject;
        private GameObject _safeObject;
        private readonly GameObject _blockObjectPrefab;
        private readonly GameObject _safeObjectPrefab;
        private readonly float _safeTime;
        private readonly float _blockTime;
        private RangeFloat _shakeStrength = new RangeFloat(0.1f, 0.5f);
        private float _shakeTime;
        private bool _shake;
        private float _nextShake;
        private Vector3 _shakeOffset;
        private float _currentShakeTime;
        private Vector3 _currentShakeOffset;
        /// <summary>
        /// Seconds left in the current phase; at zero the state flips and this reloads with the new
        /// phase's length.
        /// </summary>
        private float _switchTimeLeft;
        private bool _blocking;
        /// <summary>
        /// Set and cleared by the player's collision enter and leave, and read only at the moment
        /// the tile switches to blocking.
        /// </summary>
        private bool _playerOnMe;

        public MapElementBlockerTimed(GameObject blockObjectPrefab, GameObject safeObjectPrefab, float safeTime,
            float blockTime, float shakeTime, RangeFloat shakeStrength)
        {
            _blockObjectPrefab = blockObjectPrefab;
            _safeObjectPrefab = safeObjectPrefab;
            _safeTime = safeTime;
            _blockTime = blockTime;
            _shakeTime = shakeTime;
            _shakeStrength = shakeStrength;
            // The first safe phase starts at a random point between 0 and safeTime, so blockers
            // built together do not all switch in the same frame.
            _switchTimeLeft = UnityEngine.Random.Range(0f, safeTime);
        }

        public override bool IsWalkable
        {
            // While blocking the tile reports itself as not walkable, so a player already on it is
            // handled by the kill at the switch instead.
            get { return !_blocking; }
        }

        public override void AddDistanceFunctionCalls(Action<int, Action, Edge> addFunction, bool addStartDistanceFunction, bool addStopDistanceFunction)
        {
            // Spawning starts 5 logical positions before the element and despawning 5 after it, so
            // Update only runs while the tile is near.
            if (addStartDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute - 5, Activate, Edge.Top);
            if (addStopDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute + 5, Deactivate, Edge.Bottom);
        }

        private void Deactivate()
        {
            // Deactivate expects Activate to have run first, because it despawns whatever
            // _blockObject and _safeObject hold.
            UnityUpdateHelper.Instance.OnUpdate -= Update;
            PathologicalGames.PoolManager.Pools["Objects"].Despawn(_blockObject.transform);
            PathologicalGames.PoolManager.Pools["Objects"].Despawn(_safeObject.transform);
        }

        private void Activate()
        {
            _blockObject =
                PathologicalGames.PoolManager.Pools["Objects"].Spawn(_blockObjectPrefab.transform, _worldPosition, Quaternion.identity)
                    .gameObject;
            _safeObject =
                PathologicalGames.PoolManager.Pools["Objects"].Spawn(_safeObjectPrefab.transform, _worldPosition, Quaternion.identity)
                    .gameObject;
            // Both models stay spawned the whole time and only their active flags swap, which
            // starts the element in the safe state.
            _blockObject.SetActive(false);
            _safeObject.SetActive(true);
            UnityUpdateHelper.Instance.OnUpdate += Update;
        }

        private void Update()
        {
            _switchTimeLeft -= UnityEngine.Time.deltaTime;
            // Shaking starts only in a safe phase once the time left drops to _shakeTime. With
            // safeTime 3 and shakeTime 1, the model shakes for the last second. Setting _nextShake
            // to 0 picks a new target on this same frame.
            if (!_blocking && _switchTimeLeft <= _shakeTime && !_shake)
            {
                _shake = true;
                _nextShake = 0f;
            }
            if (_switchTimeLeft <= 0f)
            {
                _blocking = !_blocking;
                _safeObject.SetActive(!_blocking);
                _blockObject.SetActive(_blocking);
                // The state has already flipped here, so entering blocking loads _blockTime and
                // leaving it loads _safeTime.
                _switchTimeLeft = _blocking ? _blockTime : _safeTime;
                _shake = false;
                // This puts the safe model back at its unshaken spot so it reappears centred when
                // the block phase ends.
                _safeObject.transform.position = _worldPosition;
                if (_blocking && _playerOnMe) THUtils.Singleton<Player>.Instance.Die(KillReason.Other, DeathAnims.Generic);
            }
            if (_shake)
            {
                _nextShake -= UnityEngine.Time.deltaTime;
                if (_nextShake <= 0f)
                {
                    _shakeOffset = UnityEngine.Random.insideUnitSphere*UnityEngine.Random.Range(_shakeStrength.min, _shakeStrength.max);
                    // The random offset is flattened to the ground plane, so the shake is
                    // horizontal only.
                    _shakeOffset.y = 0f;
                    // Each shake target lasts between 0.01 and 0.1 seconds. _currentShakeTime
                    // keeps that full length for the lerp fraction below.
                    _nextShake = UnityEngine.Random.Range(0.01f, 0.1f);
                    _currentShakeTime = _nextShake;
                }
                // The fraction rises from 0 to 1 across the interval. For an interval of 0.05 with
                // 0.03 left, it is (0.05-0.03)/0.05 = 0.4. Because the lerp starts from the
                // already moved offset, each frame eases further toward the target.
                _currentShakeOffset = Vector3.Lerp(_currentShakeOffset, _shakeOffset, (_currentShakeTime - _nextShake)/_currentShakeTime);
                _safeObject.transform.position = _worldPosition + _currentShakeOffset;
            }
        }

        #region ICollisionObject

        public CollisionObjectType CollisionObjectType { get { return CollisionObjectType.StaticEnemy; } }

        public bool CollisionObjectEntered(ICollisionObject other)
        {
            if (other.CollisionObjectType == CollisionObjectType.Player) _playerOnMe = true;
            return true;
        }

        public void CollisionObjectLeft(ICollisionObject other)
        {
            if (other.CollisionObjectType == CollisionObjectType.Player) _playerOnMe = false;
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
