/*
 * Shield power-up that shows the shield marker while it runs and hides it when it ends; TakeHit
 * plays the marker's hit particles and sound.
 */
using _WildCity.Data;
using THUtils;
using UnityEngine;

namespace _WildCity.PowerUp
{
    public class ShieldPowerup : PowerupBase
    {
        public override PowerupType Type
        {
            get { return PowerupType.Shield; }
        }

        protected override void OnStart()
        {
            Singleton<ShieldMarker>.Instance.Show();
        }

        protected override void OnEnd()
        {
            THUtils.Singleton<ShieldMarker>.Instance.Hide();
        }

        /// <summary>
        /// Only plays effects; it neither ends the shield nor counts hits.
        /// </summary>
        public void TakeHit()
        {
            Singleton<ShieldMarker>.Instance.HitParticles.Play();
            Singleton<AudioManager>.Instance.PlayEffect(Singleton<ShieldMarker>.Instance.HitAudioClip,-1);
        }
    }
}
