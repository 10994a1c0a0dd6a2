/*
 * A spawned helper enemy that loses one life and drops a coin each time it hits an enemy or a
 * blocker. At zero lives it is destroyed, plays pooled death particles and reports the collision
 * as handled; any other collision, or a hit with lives left, also goes to the base handler.
 */
using _WildCity.Enemies;
using _WildCity.Map;
using PathologicalGames;
using THUtils;
using UnityEngine;

public class PowershopEnemyBase : MovingEnemyBase
{

	[SerializeField] private ParticleSystem _deathParticlePrefab;

	public int Lifes { get; set; }

	public override bool CollisionObjectEntered(ICollisionObject other)
	{
		if (other.CollisionObjectType == CollisionObjectType.MovingEnemy
			|| other.CollisionObjectType == CollisionObjectType.StaticEnemy
			|| other.CollisionObjectType == CollisionObjectType.Blocker)
		{
			Lifes--;

			Singleton<CoinSpawner>.Instance.SpawnCoin(transform.position);
			// Lifes is set by the spawner; an enemy left at the default 0 is destroyed on its
			// first hit.
			if (Lifes <= 0)
			{
				SetDestroyed();

				var deathParticles = PoolManager.Pools["Particles"].Spawn(_deathParticlePrefab, transform.position, Quaternion.identity);
				deathParticles.Play();

				return true;
			}
		}
		return base.CollisionObjectEntered(other);

	}
}
