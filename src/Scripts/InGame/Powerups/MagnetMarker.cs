/*
 * Owns the coin magnet particle system and, while it plays, resets its world rotation to the value
 * captured in Awake so that parent rotation does not turn it.
 */
using THUtils;
using UnityEngine;

namespace _WildCity.PowerUp
{
	public class MagnetMarker : Singleton<MagnetMarker>
	{
		[SerializeField] private ParticleSystem _particles;
		private Quaternion _rotation;

		public ParticleSystem Particles
		{
			get { return _particles; }
		}

		protected override void Awake()
		{
			base.Awake();
			_rotation = _particles.transform.rotation;
		}

		private void Update()
		{
			if (_particles.isPlaying)
				_particles.gameObject.transform.rotation = _rotation;
		}
	}
}
