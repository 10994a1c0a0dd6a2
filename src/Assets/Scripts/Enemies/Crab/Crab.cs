/*
 * Drives an enemy that walks back and forth between its start tile and a point PathLength away,
 * without turning to face its direction. CenterReached may receive the start tile or a tile near
 * the far end. Then movement stops, the walk animation switches off and the enemy jumps. After
 * PauseDuration seconds, StartMoving resumes in the opposite direction. SetDestroyed does not
 * remove the crab; it plays a hide animation, and FixedUpdate counts the hide time down before
 * clearing the destroyed flag and the hide animation.
 */
using PathologicalGames;
using THUtils;
using UnityEngine;

namespace _WildCity.Enemies
{
    public class Crab : PatrolingEnemy<Crab.CrabParameters>
    {
        private Map.Point _start;
        private float _speed = 1;
        /// <summary>
        /// Axis saved in SetStartDirection so that StartMoving can sign it from the original each
        /// time.
        /// </summary>
        private Vector3 _distanceAxisOriginal;

        #region nested types

        public class CrabParameters : EnemyParameters
        {
            public readonly float PauseDuration;
            public readonly int PathLength;

            public CrabParameters(float pauseDuration, int pathLength)
            {
                PauseDuration = pauseDuration;
                PathLength = pathLength;
            }
        }

        #endregion

        protected override void Init(int distanceToMove)
        {
            base.Init(distanceToMove);
            _start = Map.MapManager.GetMapPos(transform);
            SpeedMultiplier = _speed;
            // With rotation along the direction turned off, facing is set once here: identity for
            // section direction 0, a -90 degree yaw otherwise.
            _rotateWithDirection = false;
            if (_sectionDirection == 0)
            {
                transform.rotation = Quaternion.identity;
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, -90, 0);
            }
        }

        public override void SetStartDirection(float dir, Vector3 offset = default(Vector3))
        {
            base.SetStartDirection(dir, offset);
            _distanceAxisOriginal = _distanceAxis;
        }

        protected override void CenterReached(Map.Point point)
        {
            if (point == _start)
            {
                SpeedMultiplier = 0;
                CheckAnimState();
                DoJump();
                // DelayExec schedules the restart PauseDuration seconds later. At the start tile
                // the crab resumes forwards; near the far end it resumes backwards.
                this.DelayExec(_parameters.PauseDuration, () => StartMoving(false));
            }

            // Far-end test by straight-line distance with 0.2 of slack. With PathLength 3, a
            // center 2.9 away counts.
            if (Vector3.Distance(_start.AsVector3, transform.position) > _parameters.PathLength - .2f)
            {
                SpeedMultiplier = 0;
                CheckAnimState();
                DoJump();
                this.DelayExec(_parameters.PauseDuration, () => StartMoving(true));
            }
        }

        public override void SetSpeedMultiplier(float newSpeed)
        {
            _speed = newSpeed;
            // paused at a path end (no speed) it stays paused
            SpeedMultiplier = MonoBehaviourExtensions.Nearly(SpeedMultiplier, 0, float.Epsilon) ? 0 : newSpeed*Mathf.Sign(SpeedMultiplier);
            // Keeps the walk animation matched to the speed after a change, including a pause that
            // stays at 0.
            CheckAnimState();
        }

        private void CheckAnimState()
        {
            // Walking plays in either direction; only a speed of effectively zero stops it.
            if (MonoBehaviourExtensions.Nearly(SpeedMultiplier, 0, float.Epsilon))
            {
                _animator.SetBool(_walkAnimTrigger, false);
            }
            else
            {
                _animator.SetBool(_walkAnimTrigger, true);
            }
        }

        private void StartMoving(bool backwards)
        {
            SpeedMultiplier = (backwards ? -1 : 1) *_speed;
            _distanceAxis = (backwards? -1 : 1) *_distanceAxisOriginal;
            CheckAnimState();
            DoJump();
        }

        private Animator _animator;

        private bool _debug;

        [SerializeField]
        private float _hideTime = 1f;

        private float _hideTimeLeft;

        [SerializeField]
        private string _hideAnimTrigger = "hide";

        [SerializeField]
        private string _walkAnimTrigger = "walk";

        private void Awake()
        {
            _animator = GetComponentInChildren<Animator>();
        }

        public override void SetDestroyed()
        {
            // Instead of removing the crab, destruction starts a timed hide, and FixedUpdate runs
            // the countdown.
            _destroyed = true;
            _hideTimeLeft = _hideTime;
            _animator.SetBool(_hideAnimTrigger, true);
        }

        protected override void FixedUpdate()
        {
            if (_destroyed)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step. With a hide time of 1
                // and a 0.02 step, the crab unhides after 50 steps.
                _hideTimeLeft -= Time.deltaTime;
                if (_hideTimeLeft <= 0)
                {
                    // _destroyed is cleared before base.FixedUpdate, so the base step in this same
                    // update already sees the crab as not destroyed.
                    _destroyed = false;
                    _animator.SetBool(_hideAnimTrigger, false);
                }
            }

            base.FixedUpdate();
        }
    }
}
