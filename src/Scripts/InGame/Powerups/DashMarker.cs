/*
 * Exposes a scene-wide particle system, set in the inspector, that the dash powerup plays.
 */
using THUtils;
using UnityEngine;

namespace _WildCity.PowerUp
{
	public class DashMarker : Singleton<DashMarker>
	{
		[SerializeField] private ParticleSystem _particleSystem;

		public ParticleSystem Particles
		{
			get { return _particleSystem; }
		}
	}
}
