/*
 * A walkable water tile holding a pooled turtle that alternates between a safe phase and a
 * dangerous phase. The player drowns on entering during the dangerous phase, or when the phase
 * turns dangerous while they stand on it. The map calls Activate and Deactivate at positions five
 * before and five after the tile. Activate spawns the turtle and hooks Update to the shared update
 * helper, which counts down the phase timer and fires the animation triggers. Deactivate unhooks
 * Update and despawns the turtle. The collision callbacks record whether the player is on the
 * tile.
 */
using System;
using THUtils.Scripts;
using PathologicalGames;
using UnityEngine;
using _WildCity.Procedual;

namespace _WildCity.Map
{
    /// <summary>
    /// A turtle in the water: safe to stand on for its safe time, then it dives for its dangerous time and drowns the player on it.
    /// The offsets (seconds, negative = earlier) time its animation triggers against the switches.
    /// </summary>
    public class MapElementTimedTurtle : MapElement, ICollisionObject
    {
        private readonly GameObject _prefab;
        private readonly float _safeTime;
        private readonly float _dangerousTime;
        private readonly float _diveOffset;
        private readonly float _surfaceOffset;
        private readonly float _shakeOffset;
        private readonly SectionDirection _direction;
        private GameObject _turtle;
        private Animator _animator;
        private float _switchTimeLeft;
        private bool _dangerous;
        private bool _playerOnMe;
        private bool _shook;
        private bool _dived;
        private bool _surfaced;

        public MapElementTimedTurtle(GameObject prefab, float safeTime, float dangerousTime, float diveOffset, float surfaceOffset,
            float shakeOffset, SectionDirection direction)
        {
            _prefab = prefab;
            _safeTime = safeTime;
            _dangerousTime = dangerousTime;
            _diveOffset = diveOffset;
            _surfaceOffset = surfaceOffset;
            _shakeOffset = shakeOffset;
            _direction = direction;
            // Starting at a random point inside the first safe phase keeps neighbouring turtles
            // out of step; a safeTime of 0 gives 0, so the first Update already switches to
            // dangerous.
            _switchTimeLeft = UnityEngine.Random.Range(0f, safeTime);
        }

        #region ICollisionObject

        public CollisionObjectType CollisionObjectType { get { return CollisionObjectType.StaticEnemy; } }

        public bool CollisionObjectEntered(ICollisionObject other)
        {
            if (other.CollisionObjectType == CollisionObjectType.Player)
            {
                // _playerOnMe is set either way, so a player who enters during the safe phase is
                // caught by the switch in Update.
                if (_dangerous) THUtils.Singleton<Player>.Instance.Die(KillReason.TurtleTimed, DeathAnims.Drowning);
                _playerOnMe = true;
            }
            return true;
        }

        public void CollisionObjectLeft(ICollisionObject other)
        {
            if (other.CollisionObjectType == CollisionObjectType.Player) _playerOnMe = false;
        }

        public void CollisionObjectTryLeft(ICollisionObject other)
        {
        }

        #endregion

        public override bool IsWalkable
        {
            get { return true; }
        }

        public override void AddDistanceFunctionCalls(Action<int, Action, Edge> addFunction, bool addStartDistanceFunction, bool addStopDistanceFunction)
        {
            // For example, a logical position of 40 activates at 35 and deactivates at 45.
            if (addStartDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute - 5, Activate, Edge.Top);
            if (addStopDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute + 5, Deactivate, Edge.Bottom);
        }

        private void Activate()
        {
            _turtle = PoolManager.Pools["Objects"].Spawn(_prefab.transform, _worldPosition,
                Quaternion.Euler(0, _direction == SectionDirection.Left ? -90 : 0, 0)).gameObject;
            _animator = _turtle.GetComponentInChildren<Animator>();
            // Update ticks only while subscribed, so Deactivate must unsubscribe it before the
            // turtle is returned to the pool.
            UnityUpdateHelper.Instance.OnUpdate += Update;
        }

        private void Deactivate()
        {
            UnityUpdateHelper.Instance.OnUpdate -= Update;
            if (_turtle != null)
            {
                PoolManager.Pools["Objects"].Despawn(_turtle.transform);
                _turtle = null;
            }
        }

        private void Update()
        {
            _switchTimeLeft -= UnityEngine.Time.deltaTime;
            // Each offset is compared with the negated timer, so an offset of -1 fires its trigger
            // when 1 second of the phase is left; each flag lets its trigger fire once per phase
            // until the switch resets it.
            if (!_dangerous && !_shook && _switchTimeLeft <= -_shakeOffset)
            {
                _shook = true;
                SetTrigger("Shake");
            }
            if (!_dangerous && !_dived && _switchTimeLeft <= -_diveOffset)
            {
                _dived = true;
                SetTrigger("Dive");
            }
            if (_dangerous && !_surfaced && _switchTimeLeft <= -_surfaceOffset)
            {
                _surfaced = true;
                SetTrigger("Surface");
            }
            // The timer reloads with the new phase length rather than adding to the overshoot, so
            // time spent below zero in that frame is dropped.
            if (_switchTimeLeft <= 0f)
            {
                _dangerous = !_dangerous;
                _switchTimeLeft = _dangerous ? _dangerousTime : _safeTime;
                _shook = false;
                _dived = false;
                _surfaced = false;
                // No new enter event arrives for a player already standing here, so the switch
                // itself has to kill them.
                if (_dangerous && _playerOnMe) THUtils.Singleton<Player>.Instance.Die(KillReason.TurtleTimed, DeathAnims.Drowning);
            }
        }

        private void SetTrigger(string trigger)
        {
            // The animator can be null when the spawned prefab has no Animator in its children,
            // and then the trigger is skipped.
            if (_animator != null)
            {
                _animator.SetTrigger(trigger);
            }
        }
    }
}
