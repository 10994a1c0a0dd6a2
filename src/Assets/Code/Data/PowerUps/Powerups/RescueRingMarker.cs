/*
 * Holds the scene references for a single rescue ring marker and plays its appearance effect. Show
 * turns on the renderer, plays the inflate sound through the AudioManager singleton and tweens the
 * scale in with the configured time and curve. The other members are read-only accessors that let
 * other code reach the splash particles, destroy particles and splash sound.
 */
using DG.Tweening;
using THUtils;
using UnityEngine;

namespace _WildCity.PowerUp
{
    public class RescueRingMarker : Singleton<RescueRingMarker>
    {
        [SerializeField] private MeshRenderer _renderer;
        [SerializeField] private ParticleSystem _destroyParticles;
        [SerializeField] private float _showScaleTime = 0.5f;
        [SerializeField] private AnimationCurve _showScaleCurve;
        [SerializeField] private ParticleSystem _waterSplashParticles;

        [SerializeField] private AudioClip _waterSplashSound;
        [SerializeField] private AudioClip _inflateSplashSound;
        
        public MeshRenderer Renderer
        {
            get { return _renderer; }
        }

        public ParticleSystem DestroyParticles
        {
            get { return _destroyParticles; }
        }

        public ParticleSystem WaterSplashParticles
        {
            get { return _waterSplashParticles; }
        }

        public AudioClip WaterSplashSound
        {
            get { return _waterSplashSound; }
        }

        public void Show()
        {
            Renderer.enabled = true;
            Singleton<AudioManager>.Instance.PlayEffect(_inflateSplashSound,-1);
            // With From(), the tween starts at a uniform scale of 0.01 and grows back to the scale
            // the transform has when Show is called, so that scale is the final size.
            transform.DOScale(0.01f, _showScaleTime).From().
                SetEase(_showScaleCurve);
        }
    }
}
