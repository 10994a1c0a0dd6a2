/*
 * A coin pickup that reports each collection to ScoreManager. If AnimateFrom was called before the
 * coin spawns, OnSpawn starts the model at that point. It then jumps the model to the coin's tile
 * with a trail particle attached. When the jump ends, the particle is handed back to the particle
 * pool group and stopped.
 */
using DG.Tweening;
using PathologicalGames;
using THUtils;
using UnityEngine;

namespace _WildCity.Map
{
    public class MapElementCoin : MapElementCollectableBase
    {
        /// <summary>
        /// This stays null for ordinary coins, which simply appear on their tile. Boxes set it so
        /// the coin flies out of the box.
        /// </summary>
        private Vector3? _animateFrom;

        protected override void OnCollected()
        {
            Singleton<ScoreManager>.Instance.OnCoinCollected();
        }

        protected override void OnSpawn()
        {
            if (!_animateFrom.HasValue) return;

            // OnSpawn runs right after the base class spawns _spawned, so the model is moved
            // before it is seen at its tile.
            _spawned.transform.position = _animateFrom.Value;
            var coinSpawner = THUtils.Singleton<CoinSpawner>.Instance;

            ParticleSystem spawnedParticles =
                PoolManager.Pools["Particles"].Spawn(coinSpawner.BoxSpawnSettings.CoinFlyParticlePrefab, Vector3.zero, Quaternion.identity, _spawned.transform);
            spawnedParticles.transform.localPosition = Vector3.zero;
            spawnedParticles.Play();
            _spawned.transform.DOJump(_worldPosition, coinSpawner.BoxSpawnSettings.JumpHeight, coinSpawner.BoxSpawnSettings.NumJumps, coinSpawner.BoxSpawnSettings.Duration).SetEase(coinSpawner.BoxSpawnSettings.EasingCurve).OnComplete(() =>
            {
                                // despawn particles
                spawnedParticles.transform.SetParent(PoolManager.Pools["Particles"].group);
                // Stopping the particle after reparenting it to the pool group keeps it off the
                // model, which is despawned on its own.
                spawnedParticles.Stop();
            });
        }

        public void AnimateFrom(Vector3 from)
        {
            _animateFrom = from;
        }
    }
}
