/*
 * Rescue ring power-up: starting it shows the ring marker and marks the player as having the ring;
 * ending it explodes the ring once, clears the player's flag and hides the marker's renderer.
 */
using _WildCity.Data;
using UnityEngine;

namespace _WildCity.PowerUp
{
    public class RescueRingPowerup : PowerupBase
    {
        [SerializeField] private AudioClip _explodeSound;
        
        private bool _active;
        
        
        public override PowerupType Type
        {
            get { return PowerupType.RescueRing; }
        }

        protected override void OnStart()
        {
            THUtils.Singleton<RescueRingMarker>.Instance.Show();
            THUtils.Singleton<Player>.Instance.SetRescueRingActive(true);
            _active = true;
        }

        protected override void OnEnd()
        {
            Explode();
            THUtils.Singleton<Player>.Instance.SetRescueRingActive(false);
            THUtils.Singleton<RescueRingMarker>.Instance.Renderer.enabled = false;
        }

        public void Explode()
        {
            // Only the first call after OnStart plays the burst, so if Explode already ran, the
            // call from OnEnd just returns.
            if (!_active)
            {
                return;
            }
            _active = false;

            THUtils.Singleton<RescueRingMarker>.Instance.DestroyParticles.Play();
            THUtils.Singleton<AudioManager>.Instance.PlayEffect(_explodeSound, -1);
            Cancel();
        }
    }
}
