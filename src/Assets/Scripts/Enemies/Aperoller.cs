/*
 * Drives an enemy that shuttles back and forth along a straight stretch and rolls a trashcan model
 * as it moves. CenterReached may receive the start tile or a tile near PathLength away. In either
 * case OnEndReached stops the enemy, makes it jump, plays the stop sound and raises PointReached.
 * It then schedules a DOTween sequence that raises StartMovement and afterwards calls StartMoving
 * in the opposite direction. Update turns the trashcan by the distance traveled, and OnDisable
 * kills any pending sequence before raising Deactivated.
 */
using System;
using _WildCity.Map;
using DG.Tweening;
using THUtils;
using UnityEngine;

namespace _WildCity.Enemies
{
    public class Aperoller : PatrolingEnemy<Aperoller.AperollerParameters>
    {
        #region fields

        [SerializeField]
        private Transform _trashcan;

        [SerializeField]
        private AudioSource _startMoveSound;

        [SerializeField]
        private AudioSource _stopMoveSound;

        /// <summary>
        /// Map tile found in Init. It is one end of the patrol and the origin for the far-end
        /// distance check.
        /// </summary>
        private Point _start;

        [SerializeField]
        private float _trashcanRadius = 0.5f;

        /// <summary>
        /// Trashcan circumference 2πr, set in Init. With the default radius of 0.5 it is about 3.14
        /// units, so the trashcan turns once per 3.14 units traveled.
        /// </summary>
        private float _circumference;

        /// <summary>
        /// Speed magnitude without direction; StartMoving applies the sign. Stays 1 until
        /// SetSpeedMultiplier stores another value.
        /// </summary>
        private float _speed = 1;

        /// <summary>
        /// Axis saved in SetStartDirection. StartMoving signs it from this copy each time, so
        /// repeated reversals never flip an already flipped axis.
        /// </summary>
        private Vector3 _distanceAxisOriginal;

        /// <summary>
        /// Pause-and-resume sequence from the latest OnEndReached. OnDisable kills it so its
        /// callbacks do not run after deactivation.
        /// </summary>
        private Sequence _pauseSequence;

        /// <summary>
        /// Moves the StartMovement event relative to the real restart; see the sequence in
        /// OnEndReached.
        /// </summary>
        [SerializeField]
        private float _pushAnimationOffset = -0.2f;

        #endregion

        #region public methods

        /// <summary>
        /// Raised when an end is reached. The flag is true at the start tile and false at the far
        /// end.
        /// </summary>
        public event Action<Aperoller, bool> PointReached;

        /// <summary>
        /// Raised shortly before movement resumes. The flag tells which end the enemy is leaving.
        /// </summary>
        public event Action<Aperoller, bool> StartMovement;

        public event Action<Aperoller> Deactivated;

        #endregion

        #region overrides

        protected override void Update()
        {
            base.Update();

            var distance = DistanceTraveled;
            // At a direction of 0 or -90 the trashcan is yawed 180 degrees and its roll angle is
            // negated. Example: distance 1.57 with circumference 3.14 gives a roll of -180 degrees
            // here and +180 in the other branch.
            if (MonoBehaviourExtensions.Nearly(_direction, 0, float.Epsilon) || MonoBehaviourExtensions.Nearly(_direction, -90, float.Epsilon))
            {
                _trashcan.localRotation = Quaternion.Euler(distance / _circumference * -360, 180, 0);
            }
            else
            {
                _trashcan.localRotation = Quaternion.Euler(distance / _circumference * 360, 0, 0);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Killing the sequence keeps a pending StartMoving from restarting a disabled enemy.
            if (_pauseSequence != null)
            {
                _pauseSequence.Kill();
            }
            OnDeactivated();
        }

        public override void SetStartDirection(float dir, Vector3 offset = default(Vector3))
        {
            base.SetStartDirection(dir, offset);
            _distanceAxisOriginal = _distanceAxis;
        }

        public override void SetSpeedMultiplier(float newSpeed)
        {
            // Keeps the new magnitude for the next StartMoving. While moving, the current sign is
            // kept: backwards at -1 with newSpeed 2 becomes -2.
            _speed = newSpeed;
            // paused at a path end (no speed) it stays paused
            SpeedMultiplier = MonoBehaviourExtensions.Nearly(SpeedMultiplier, 0, float.Epsilon) ? 0 : newSpeed * Mathf.Sign(SpeedMultiplier);
        }

        #endregion

        #region private methods

        protected override void Init(int distanceToMove)
        {
            base.Init(distanceToMove);
            // The tile occupied at Init becomes the start end. The speed is whatever
            // SetSpeedMultiplier last stored.
            _start = MapManager.GetMapPos(transform);
            SpeedMultiplier = _speed;
            _circumference = _trashcanRadius * Mathf.PI * 2;
        }

        protected override void CenterReached(Point point)
        {
            // Both checks run; neither returns early.
            if (point == _start)
            {
                OnEndReached(true);
            }

            // The far end is detected by straight-line distance from the start with 0.2 of slack.
            // With PathLength 4, a center 3.9 away counts and one 3 away does not.
            if (Vector3.Distance(_start.AsVector3, transform.position) > _parameters.PathLength - .2f)
            {
                OnEndReached(false);
            }
        }

        protected virtual void OnPointReached(bool start)
        {
            // Copying the event to a local before the null check means a handler removed in
            // between cannot cause a null call.
            var handler = PointReached;
            if (handler != null)
            {
                handler(this, start);
            }
        }

        protected virtual void OnStartMovement(bool fromStart)
        {
            var handler = StartMovement;
            if (handler != null)
            {
                handler(this, fromStart);
            }
        }

        protected virtual void OnDeactivated()
        {
            var handler = Deactivated;
            if (handler != null)
            {
                handler(this);
            }
        }

        private void OnEndReached(bool start)
        {
            // Speed 0 holds the enemy in place, and SetSpeedMultiplier keeps it at 0 until
            // StartMoving runs.
            SpeedMultiplier = 0;
            DoJump();

            // Example with PauseDuration 1 and offset -0.2: StartMovement fires after 0.8 seconds
            // and movement resumes 0.2 seconds later, for 1 second in total.
            _pauseSequence = DOTween.Sequence()
                .AppendInterval(_parameters.PauseDuration + _pushAnimationOffset)
                .AppendCallback(() => OnStartMovement(start))
                .AppendInterval(-_pushAnimationOffset)
                .AppendCallback(() => StartMoving(!start));

            OnPointReached(start);

            _stopMoveSound.Play();
        }

        private void StartMoving(bool backwards)
        {
            // Reaching the start passes backwards as false and the far end passes true. Speed and
            // axis are both signed from the stored originals.
            SpeedMultiplier = (backwards ? -1 : 1) * _speed;
            _distanceAxis = (backwards ? -1 : 1) * _distanceAxisOriginal;
            DoJump();
            _startMoveSound.Play();
        }

        #endregion

        #region nested types

        /// <summary>
        /// Per-spawn settings: the pause in seconds at each end and the path length in world units
        /// from the start tile.
        /// </summary>
        public class AperollerParameters : EnemyParameters
        {
            public readonly float PathLength;
            public readonly float PauseDuration;

            public AperollerParameters(float pauseDuration, float pathLength)
            {
                PauseDuration = pauseDuration;
                PathLength = pathLength;
            }
        }

        #endregion
    }
}
