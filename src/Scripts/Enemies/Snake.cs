/*
 * A patrolling enemy made of a head, a stretched middle and a tail that shuttles back and forth
 * along a straight path. StartMoving sets a signed SpeedMultiplier for the head and jumps it.
 * After _snakeLength / _speed it starts a speed-based tween that drags _tailPosition to the same
 * end point. CenterReached zeroes SpeedMultiplier and turns the head once it reaches either end.
 * When the tail arrives, OnTailReached waits, mirrors the body, flips _moveBackwards and calls
 * StartMoving again. SetStartDirection must run before Init, since Init and StartMoving read the
 * axis it records.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using THUtils;

namespace _WildCity.Enemies
{
    public class Snake : PatrolingEnemy<Snake.SnakeParameters>
    {
        public class SnakeParameters : EnemyParameters
        {
            public readonly int PathLength;
            public readonly float PauseDuration;
            public readonly float SnakeLength;
            public readonly bool StartFromRight;

            public SnakeParameters(int pathLength, float speed, float pauseDuration, float snakeLength, bool right)
            {
                PathLength = pathLength;
                PauseDuration = pauseDuration;
                SnakeLength = snakeLength;
                StartFromRight = right;
            }
        }

        /// <summary>
        /// Map cell where the snake was at Init; the backward run ends here.
        /// </summary>
        private Map.Point _start;

        private Vector3 _turnPosition;
        /// <summary>
        /// End point of the current tail tween: _turnPosition going forward, _start going back.
        /// </summary>
        private Vector3 _targetPoint;

        [SerializeField]
        private Transform _headTransform;
        [SerializeField]
        private Transform _middleTransform;
        [SerializeField]
        private Transform _tailTransform;

        /// <summary>
        /// Tweened world position of the tail, applied to _tailTransform every frame in Update.
        /// </summary>
        private Vector3 _tailPosition;

        public int PathLength = 6;
        public float PauseDuration;
        private float _snakeLength;

        /// <summary>
        /// Forward axis captured once, so each run negates this copy rather than the current axis
        /// and repeated flips don't accumulate.
        /// </summary>
        private Vector3 _distanceAxisOriginal;

        private bool _debug;
        private float _speed = 1f;

        private bool _moveBackwards;

        private Tween _tailTween;

        protected override void Init(int distanceToMove)
        {
            base.Init(distanceToMove);

            _start = Map.MapManager.GetMapPos(transform);
            _snakeLength = _parameters.SnakeLength;
            PauseDuration = _parameters.PauseDuration;
            PathLength = _parameters.PathLength;
            // Far end of the path, e.g. start (0,0,0), axis (1,0,0), PathLength 6 gives (6,0,0).
            _turnPosition = _start + DistanceAxis * PathLength;

            _moveBackwards = false;

            _tailPosition = transform.position;

            _tailTransform.localScale = Vector3.one;
            _headTransform.localScale = Vector3.one;
            _headTransform.localRotation = Quaternion.identity;

            // Pooled objects can carry a tween from an earlier life; Kill(false) stops it without
            // firing OnComplete, so no stale OnTailReached runs.
            if (_tailTween != null)
                _tailTween.Kill(false);

            StartMoving();
        }

        public override void SetStartDirection(float dir, Vector3 offset = default(Vector3))
        {
            base.SetStartDirection(dir, default(Vector3));
            _distanceAxisOriginal = _distanceAxis;
        }

        protected override void Update()
        {
            if (_destroyed)
                return;

            _tailTransform.position = _tailPosition;

            // The middle sits halfway between tail and head and is stretched along x to their
            // distance, so the body spans the gap.
            _middleTransform.position = Vector3.Lerp(_tailTransform.position, _headTransform.position, 0.5f);
            _middleTransform.localScale = new Vector3(Vector3.Distance(_tailTransform.position, _headTransform.position), 1, 1);
        }

        private IEnumerator OnTailReached()
        {            
            _tailPosition = transform.position;
            yield return new WaitForSeconds(PauseDuration);
            _headTransform.localRotation = Quaternion.identity;
            DoTurnSnake();
            _moveBackwards = !_moveBackwards;

            StartMoving();
        }

        /// <summary>
        /// Called before _moveBackwards toggles, so leaving forward mirrors head and tail to -1 and
        /// returning restores 1.
        /// </summary>
        private void DoTurnSnake()
        {
            _headTransform.localScale = new Vector3(_moveBackwards ? 1 : -1, 1, 1);
            _tailTransform.localScale = new Vector3(_moveBackwards ? 1 : -1, 1, 1);

        }

        protected override void CenterReached(Map.Point point)
        {
            // Sign picks the turn side; e.g. forward (sign +1) with StartFromRight gives false ^
            // false, a -90 turn, and the opposite run gives +90.
            bool rotateLeft = Mathf.Sign(SpeedMultiplier) < 0;
            rotateLeft ^= !_parameters.StartFromRight;

            if (point == _start && _moveBackwards)
            {
                _headTransform.Rotate(0, rotateLeft ? 90 : -90, 0);
                SpeedMultiplier = 0;
            }

            // The 0.2 tolerance stops the head just short of the full length, e.g. beyond 5.8 when
            // PathLength is 6.
            if (Vector3.Distance(_start.AsVector3, transform.position) > PathLength - 0.2f & !_moveBackwards)
            {
                _headTransform.Rotate(0, rotateLeft ? 90 : -90, 0);
                SpeedMultiplier = 0;
            }
        }

        private void StartTailMovement()
        {
            // SetSpeedBased makes _speed units per second rather than a duration, matching the
            // head's speed so the gap stays near _snakeLength.
            _tailTween = DOTween.To(() => _tailPosition, x => _tailPosition = x, _targetPoint, _speed)
                .SetEase(Ease.Linear)
                .SetSpeedBased()
                .OnComplete(() =>
                {
                    // Coroutines can't be started on an inactive object, so a pooled or disabled
                    // snake skips the turn.
                    if (isActiveAndEnabled)
                    {
                        StartCoroutine(OnTailReached());
                    }
                });
        }

        public override void SetSpeedMultiplier(float newSpeed)
        {
            _speed = newSpeed;
            // Keeps the current direction sign, so a snake moving backwards stays backwards at the
            // new speed.
            SpeedMultiplier = newSpeed * Mathf.Sign(SpeedMultiplier);
        }       

        private void StartMoving()
        {
            SpeedMultiplier = (_moveBackwards ? -1 : 1) * _speed;
            _distanceAxis = (_moveBackwards ? -1 : 1) * _distanceAxisOriginal;
            _targetPoint = _moveBackwards ? _start : _turnPosition;

            DoJump();

            // E.g. _snakeLength 2 and _speed 1 start the tail 2 seconds after the head, leaving
            // roughly 2 units between them.
            this.DelayExec(_snakeLength / _speed, () =>
            {
                StartTailMovement();
            });
        }

        /// <summary>
        /// Killing the tail tween stops the tail and prevents OnTailReached from restarting
        /// movement.
        /// </summary>
        public override void SetDestroyed()
        {
            if (_tailTween != null)
                _tailTween.Kill(false);

            base.SetDestroyed();
        }

        protected override void OnStartDeathAnim()
        {
            if (_tailTween != null)
                _tailTween.Kill(false);

            base.OnStartDeathAnim();
        }
    }
}
