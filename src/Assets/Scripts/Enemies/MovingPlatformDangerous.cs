/*
 * Kills the player for staying on this moving platform too long. FixedUpdate runs after the base
 * platform update. It adds time while the inherited _playerOnMe flag is set and switches on the
 * dangerous animator bool once the warning threshold is passed. At the kill threshold it kills the
 * player and starts a two-second kill phase that ends in SetDestroyed. PlayerOnMeChanged clears
 * the timer and the warning whenever the player steps off.
 */
using UnityEngine;
using AdvancedInspector;
using _WildCity.Map;

namespace _WildCity.Enemies
{
    public class MovingPlatformDangerous : MovingPlatform
    {
        /// <summary>
        /// Easy and hard timings are only inputs; Awake resolves them once into _timeToKill and
        /// _startAnimAfter through DifficultyManager and the curve.
        /// </summary>
        [SerializeField][Group("Easy")] private float _timeToKillEasy = 3;
        [Group("Easy")] [SerializeField] private float _startAnimAfterEasy = 2;
        [SerializeField][Group("Hard")] private float _timeToKillHard = 3;
        [SerializeField][Group("Hard")] private float _startAnimAfterHard = 2;
        /// <summary>
        /// The default curve is the straight line from (0,0) to (1,1).
        /// </summary>
        [SerializeField] private AnimationCurve _difficultyCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));

        [SerializeField]
        private string _dangerousAnimTrigger;
        [SerializeField]
        private string _killAnimTrigger;
        [SerializeField]
        private Animator _animator;


        /// <summary>
        /// Makes the dangerous bool get set only once per stay; PlayerOnMeChanged clears it when
        /// the player leaves.
        /// </summary>
        private bool _animStarted;

        private float _playerOnMeTime;
              
        /// <summary>
        /// Seconds left in the kill phase; while it is above zero, FixedUpdate stops timing the
        /// player and only counts this down.
        /// </summary>
        private float _killActive;
        private float _timeToKill;
        private float _startAnimAfter;

        void Awake()
        {
            _timeToKill = DifficultyManager.GetValue(_timeToKillEasy, _timeToKillHard, _difficultyCurve);
            _startAnimAfter = DifficultyManager.GetValue(_startAnimAfterEasy, _startAnimAfterHard, _difficultyCurve);
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();

            if (_killActive <= 0)
            {
                if (_playerOnMe)
                {
                    _playerOnMeTime += Time.deltaTime;
                }
                else
                {
                    if (_playerOnMeTime > 0)
                    {
                        _playerOnMeTime -= Time.deltaTime;
                        _animator.SetBool(_dangerousAnimTrigger, false);
                    }
                }

                // With the default values (2 and 3), the warning starts after 2 s on the platform
                // and the kill follows at 3 s.
                if (_playerOnMeTime >= _startAnimAfter && _animStarted == false)
                {
                    _animStarted = true;
                    _animator.SetBool(_dangerousAnimTrigger, true);
                }


                if (_playerOnMeTime >= _timeToKill)
                {
                    _playerOnMeTime = 0;
                    _animator.SetBool(_killAnimTrigger, true);
                    Debug.Log("kill");
                    // The kill animation bool stays on for these 2 seconds, and then the platform
                    // is destroyed.
                    _killActive = 2;
                    _animator.SetBool(_dangerousAnimTrigger, false);
                    Player.Instance.Die(KillReason.Other, _playerDeathAnimTrigger);                    
                }
            }
            else
            {
                _killActive -= Time.deltaTime;
                if (_killActive <= 0)
                {
                    _animator.SetBool(_killAnimTrigger, false);
                    SetDestroyed();
                }
            }
        }

        protected override void PlayerOnMeChanged()
        { 
            base.PlayerOnMeChanged();
            if (!_playerOnMe)
            {
                _playerOnMeTime = 0;
                _animator.SetBool(_dangerousAnimTrigger, false);
                _animStarted = false;
            }
        }
    }
}
