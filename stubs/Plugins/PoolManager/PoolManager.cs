// Stand-in for PoolManager's PoolManager: the spawn pools by name; a pool is made the first time its name is asked for and lives in the current scene.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public sealed class SpawnPoolsDict
	{
		private readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (!_pools.TryGetValue(poolName, out pool) || pool == null)
				{
					pool = new GameObject("Pool " + poolName).AddComponent<SpawnPool>();
					pool.poolName = poolName;
					_pools[poolName] = pool;
				}
				return pool;
			}
		}
	}
}
