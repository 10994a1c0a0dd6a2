/*
 * A timed hazard that stays walkable and switches between safe and dangerous on a countdown. A
 * player is killed for entering it while dangerous, or for standing on it at the moment it turns
 * dangerous, with the kill reason set at construction. Activate spawns both pooled models, finds
 * the ShakeMarker child of the safe model and hooks Update into the per-frame event. Deactivate
 * unhooks it and despawns both models. In the last _shakeTime seconds of each safe phase, only the
 * marked child shakes.
 */
using System;
using THUtils;
using THUtils.Scripts;
using UnityEngine;
using AdvancedInspector;

namespace _WildCity.Map
{
    public class MapElementPlayerKillTimed : MapElement, ICollisionObject
    {
        private RangeFloat _shakeStrength = new RangeFloat(0.1f, 0.5f);
        private bool _dangerous;
        /// <summary>
        /// Updated on the player's collision enter and leave, and checked when the tile turns
        /// dangerous.
        /// </summary>
        private bool _playerOnMe;
        private GameObject _dangerousObject;
        private GameObject _safeObject;
        private GameObject _dangerousObjectPrefab;
        private GameObject _safeObjectPrefab;
        private float _safeTime;
        private float _dangerousTime;
        private float _shakeTime;
        private bool _shake;
        private float _nextShake;
        private Vector3 _shakeOffset;
        private float _currentShakeTime;
        private Vector3 _currentShakeOffset;
        /// <summary>
        /// Seconds left in the current phase; it reloads with the dangerous or safe length whenever
        /// the state flips.
        /// </summary>
        private float _switchTimeLeft;
        /// <summary>
        /// This is the marked child of the safe model that shakes, rather than the safe model's
        /// root.
        /// </summary>
        private Transform _shakeObject;
        private KillReason _killReason;

        public MapElementPlayerKillTimed(GameObject dangerousObjectPrefab, GameObject safeObjectPrefab, float safeTime, float dangerousTime,
            float shakeTime, RangeFloat shakeStrength, KillReason killReason)
        {
            _dangerousObjectPrefab = dangerousObjectPrefab;
            _safeObjectPrefab = safeObjectPrefab;
            _safeTime = safeTime;
            _dangerousTime = dangerousTime;
            _shakeTime = shakeTime;
            _shakeStrength = shakeStrength;
            // The first safe phase starts at a random point between 0 and safeTime, so hazards
            // built together switch out of step.
            _switchTimeLeft = UnityEngine.Random.Range(0f, safeTime);
            _killReason = killReason;
        }

        #region ICollisionObject

        public CollisionObjectType CollisionObjectType { get { return CollisionObjectType.StaticEnemy; } }

        public bool CollisionObjectEntered(ICollisionObject other)
        {
            if (other.CollisionObjectType == CollisionObjectType.Player)
            {
                // The kill check here covers entering while dangerous. The check in Update covers
                // a player who is already on the tile when it turns dangerous.
                if (_dangerous) THUtils.Singleton<Player>.Instance.Die(_killReason, DeathAnims.Generic);
                _playerOnMe = true;
            }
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

        public override bool IsWalkable
        {
            // The tile stays walkable in both states, so the player can step onto it and the kill
            // happens through collisions.
            get { return true; }
        }

        public bool Dangerous
        {
            get { return _dangerous; }
        }

        public override void AddDistanceFunctionCalls(Action<int, Action, Edge> addFunction,
            bool addStartDistanceFunction, bool addStopDistanceFunction)
        {
            // Models and the per-frame Update exist only from 5 logical positions before the
            // element to 5 after it.
            if (addStartDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute - 5, Activate, Edge.Top);
            if (addStopDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute + 5, Deactivate, Edge.Bottom);
        }

        private void Deactivate()
        {
            UnityUpdateHelper.Instance.OnUpdate -= Update;
            // Deactivate expects Activate to have run, because it despawns the objects that
            // Activate spawned.
            PathologicalGames.PoolManager.Pools["Objects"].Despawn(_dangerousObject.transform);
            PathologicalGames.PoolManager.Pools["Objects"].Despawn(_safeObject.transform);
        }

        private void Activate()
        {
            _dangerousObject =
                PathologicalGames.PoolManager.Pools["Objects"].Spawn(_dangerousObjectPrefab.transform, _worldPosition,
                    Quaternion.identity)
                    .gameObject;
            _safeObject =
                PathologicalGames.PoolManager.Pools["Objects"].Spawn(_safeObjectPrefab.transform, _worldPosition,
                    Quaternion.identity)
                    .gameObject;
            // The safe prefab needs a ShakeMarker on itself or a child, because Update moves that
            // transform.
            _shakeObject = _safeObject.GetComponentInChildren<ShakeMarker>().transform;
            _dangerousObject.SetActive(false);
            _safeObject.SetActive(true);
            UnityUpdateHelper.Instance.OnUpdate += Update;
        }

        private void Update()
        {
            _switchTimeLeft -= UnityEngine.Time.deltaTime;
            // Shaking starts only in a safe phase once time left drops to _shakeTime. With
            // safeTime 2 and shakeTime 0.5, the last half second shakes before the danger phase.
            if (!_dangerous && _switchTimeLeft <= _shakeTime && !_shake)
            {
                _shake = true;
                _nextShake = 0f;
            }
            if (_switchTimeLeft <= 0f)
            {
                _dangerous = !_dangerous;
                _safeObject.SetActive(!_dangerous);
                _dangerousObject.SetActive(_dangerous);
                // The state has already flipped, so entering danger loads _dangerousTime and
                // returning to safe loads _safeTime.
                _switchTimeLeft = _dangerous ? _dangerousTime : _safeTime;
                _shake = false;
                // This resets the marker to the tile position so the safe model comes back
                // unshaken.
                _shakeObject.transform.position = _worldPosition;
                // A player still on the tile when it turns dangerous dies with this element's kill
                // reason.
                if (_dangerous && _playerOnMe) THUtils.Singleton<Player>.Instance.Die(_killReason, DeathAnims.Generic);
            }
            if (_shake)
            {
                _nextShake -= UnityEngine.Time.deltaTime;
                if (_nextShake <= 0f)
                {
                    _shakeOffset = UnityEngine.Random.insideUnitSphere*UnityEngine.Random.Range(_shakeStrength.min, _shakeStrength.max);
                    // The offset is flattened so the shake stays horizontal. Each target holds for
                    // 0.01 to 0.1 seconds.
                    _shakeOffset.y = 0f;
                    _nextShake = UnityEngine.Random.Range(0.01f, 0.1f);
                    _currentShakeTime = _nextShake;
                }
                // The fraction grows from 0 to 1 over each interval, for example (0.08-0.02)/0.08
                // = 0.75 with 0.02 left. Because each lerp starts from the offset already reached,
                // the motion eases toward the target.
                _currentShakeOffset = Vector3.Lerp(_currentShakeOffset, _shakeOffset, (_currentShakeTime - _nextShake)/_currentShakeTime);
                _shakeObject.transform.position = _worldPosition + _currentShakeOffset;
            }
        }
    }
}
