/*
 * Slow-motion power-up that eases Time.timeScale down toward _slowMotionSpeed each update and
 * restores normal speed when it ends.
 */
using _WildCity.Data;
using UnityEngine;
using UnityEngine.Audio;

namespace _WildCity.PowerUp
{
    public class SlowMotionPowerup : PowerupBase
    {
        [SerializeField] private float _slowMotionSpeed = 0.3f;
        [Space] [SerializeField] private float _slowDownTime = 0.3f;

        [SerializeField] private AudioMixer _audioMixer;

        private float _timeScaleVelocity;

        public override PowerupType Type
        {
            get { return PowerupType.SlowMotion; }
        }

        protected override void OnUpdate()
        {
            // The smoothing time is scaled by timeScale itself: 0.3 seconds at full speed,
            // shrinking to 0.09 at a 0.3 time scale.
            Time.timeScale = Mathf.SmoothDamp(Time.timeScale, _slowMotionSpeed, ref _timeScaleVelocity,
                _slowDownTime * Time.timeScale);
            // Keeps physics steps per scaled second constant, e.g. 0.009 at a 0.3 time scale.
            Time.fixedDeltaTime = 0.03f * Time.timeScale;
        }

        protected override void OnEnd()
        {
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.03f * Time.timeScale;
        }
    }
}
