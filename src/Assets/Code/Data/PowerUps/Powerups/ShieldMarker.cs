/*
 * Scene singleton that draws the shield around the player and exposes the hit particles and sound
 * the shield power-up plays on each hit.
 */
using DG.Tweening;
using THUtils;
using UnityEngine;

namespace _WildCity.PowerUp
{
    public class ShieldMarker : Singleton<ShieldMarker>
    {
        [SerializeField] private MeshRenderer _renderer;
        [SerializeField] private float _showScaleTime = 0.5f;
        [SerializeField] private AnimationCurve _showScaleCurve;
        [SerializeField] private ParticleSystem _hitParticles;
        [SerializeField] private AudioClip _hitAudioClip;

        public ParticleSystem HitParticles
        {
            get { return _hitParticles; }
        }

        public AudioClip HitAudioClip
        {
            get { return _hitAudioClip; }
        }

        public void Show()
        {
            _renderer.enabled = true;
            // From() tweens the scale up from a uniform 0.01 to the transform's current scale,
            // eased by the curve over _showScaleTime seconds.
            transform.DOScale(0.01f, _showScaleTime).From().
                SetEase(_showScaleCurve);
        }

        public void Hide()
        {
            _renderer.enabled = false;
        }
    }
}
