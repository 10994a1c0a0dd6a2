// Stand-in for PoolManager's SpawnPool: spawns instances of prefabs, reusing the ones given back (deactivated under the pool) for the same prefab.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public sealed class SpawnPool : MonoBehaviour
	{
		public string poolName;

		private readonly List<PrefabPool> _prefabPools = new List<PrefabPool>();

		/// <summary>The pool's own transform, under which it keeps its instances.</summary>
		public Transform group => transform;

		/// <summary>Takes over the prefab pool; one for a prefab that already has one is ignored.</summary>
		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			if (FindPrefabPool(prefabPool.prefab) == null)
			{
				_prefabPools.Add(prefabPool);
			}
		}

		/// <summary>Adds an existing instance of the prefab with the given name; with despawn it is put away at once, ready to be spawned.</summary>
		public void Add(Transform instance, string prefabName, bool despawn)
		{
			PrefabPool prefabPool = _prefabPools.Find(p => p.prefab.name == prefabName);
			prefabPool.spawned.Add(instance);
			if (despawn)
			{
				Despawn(instance);
			}
		}

		public Transform Spawn(Transform prefab)
		{
			return Spawn(prefab, Vector3.zero, Quaternion.identity, null);
		}

		public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
		{
			return Spawn(prefab, position, rotation, null);
		}

		public Transform Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			return Spawn(prefab.transform, position, rotation, null);
		}

		public Transform Spawn(GameObject prefab, Transform parent)
		{
			return Spawn(prefab.transform, Vector3.zero, Quaternion.identity, parent);
		}

		/// <summary>Spawns a particle system and puts it away again by itself once it has stopped playing.</summary>
		public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation, Transform parent = null)
		{
			Transform instance = Spawn(prefab.transform, position, rotation, parent);
			ParticleSystem system = instance.GetComponent<ParticleSystem>();
			StartCoroutine(DespawnWhenStopped(system));
			return system;
		}

		/// <summary>Spawns an instance of the prefab under parent (or the pool) at the given world position and rotation, active.</summary>
		public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent)
		{
			PrefabPool prefabPool = FindPrefabPool(prefab);
			if (prefabPool == null)
			{
				prefabPool = new PrefabPool(prefab);
				_prefabPools.Add(prefabPool);
			}
			prefabPool.despawned.RemoveAll(t => t == null);
			Transform instance;
			if (prefabPool.despawned.Count > 0)
			{
				instance = prefabPool.despawned[0];
				prefabPool.despawned.RemoveAt(0);
			}
			else
			{
				instance = Instantiate(prefab);
			}
			prefabPool.spawned.Add(instance);
			instance.SetParent(parent != null ? parent : group, false);
			instance.position = position;
			instance.rotation = rotation;
			instance.gameObject.SetActive(true);
			return instance;
		}

		public bool IsSpawned(Transform instance)
		{
			return FindSpawner(instance) != null;
		}

		/// <summary>Puts a spawned instance away: deactivated, under the pool, ready for the next Spawn of its prefab.</summary>
		public void Despawn(Transform instance)
		{
			PrefabPool prefabPool = FindSpawner(instance);
			if (prefabPool == null)
			{
				Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
				return;
			}
			prefabPool.spawned.Remove(instance);
			prefabPool.despawned.Add(instance);
			instance.gameObject.SetActive(false);
			instance.SetParent(group, false);
		}

		private PrefabPool FindPrefabPool(Transform prefab)
		{
			return _prefabPools.Find(p => p.prefab == prefab);
		}

		private PrefabPool FindSpawner(Transform instance)
		{
			return _prefabPools.Find(p => p.spawned.Contains(instance));
		}

		private IEnumerator DespawnWhenStopped(ParticleSystem system)
		{
			Transform instance = system.transform;
			do
			{
				yield return null;
			}
			while (system != null && system.isPlaying);
			if (system != null && IsSpawned(instance))
			{
				Despawn(instance);
			}
		}
	}
}
