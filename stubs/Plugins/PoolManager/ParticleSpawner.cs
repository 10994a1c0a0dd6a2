// Stand-in for PoolManager's ParticleSpawner: plays a particle system from the "Particles" pool on its object between Start and Stop.
using UnityEngine;

namespace PathologicalGames
{
	public class ParticleSpawner : MonoBehaviour
	{
		[SerializeField]
		private ParticleSystem _particlePrefab;

		private ParticleSystem _particles;

		/// <summary>Spawns the particle system onto this object and plays it, unless it already plays; also runs as the object's Start message.</summary>
		public void Start()
		{
			if (_particlePrefab == null || _particles != null)
			{
				return;
			}
			_particles = PoolManager.Pools["Particles"].Spawn(_particlePrefab, transform.position, transform.rotation, transform);
			_particles.Play();
		}

		/// <summary>Stops the particle system and leaves it to the pool, which puts it away.</summary>
		public void Stop()
		{
			if (_particles == null)
			{
				return;
			}
			_particles.Stop();
			_particles.transform.SetParent(PoolManager.Pools["Particles"].group, true);
			_particles = null;
		}
	}
}
