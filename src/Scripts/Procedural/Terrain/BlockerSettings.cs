/*
 * Picks and spawns a blocker for a world position. The biome's setup supplies a sidewalk or street
 * prefab, and the shared fallback fills in when the biome has no entry or that slot is empty. A
 * caller-supplied prefab overrides both. Every instance comes from the "Objects" pool, which is
 * looked up on first use and passed to the instance through Initialize.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using ProceduralToolkit;
using UnityEngine;
using Random = UnityEngine.Random;
using _WildCity.Procedual.GraphicsSections;
using _WildCity.Map;
using PathologicalGames;
using THUtils;

/**
 * \addtogroup WildCity
 * @{
 * \addtogroup terrain
 * @{
 * \addtogroup graphics
 * @{
 */

public class BlockerSettings: ScriptableSingleton<BlockerSettings>
{
    /// <summary>
    /// Looked up on the first SpawnBlockerPrefab call and reused afterwards, so the "Objects" pool
    /// must exist by the time the first blocker is requested.
    /// </summary>
    private SpawnPool _pool;

    [SerializeField]
    private BlockerPrefab _fallbackBlocker;

    [SerializeField]
    private BlockerPrefab _bananaBlocker;

    [SerializeField]
    private BiomeBlockerSetupDictionary _blockerSetup;

    public BlockerPrefab BananaBlockerPrefab {
        get { return _bananaBlocker; }
    }

    public BlockerPrefab SpawnBlockerPrefab (Point worldPosition, BiomeType biomeType, bool isSidewalk, BlockerPrefab customBlockerPrefab = null)
    {
        if ( _pool == null )
        {
            _pool = PoolManager.Pools["Objects"];
        }

        BlockerPrefab blockerPrefab = null;
        BiomeBlockerSetup biomeSetup;
        if ( _blockerSetup.TryGetValue ( biomeType, out biomeSetup ) )
        {
            // The flag only chooses between the biome's two slots; either slot may be empty, in
            // which case the fallback below is used.
            blockerPrefab = isSidewalk ? biomeSetup.SidewalkPrefab : biomeSetup.StreetBlockerPrefab;
        }
        if ( blockerPrefab == null )
        {
            blockerPrefab = _fallbackBlocker;
        }

        // A non-null custom prefab wins even when a biome prefab was found. The pool spawns by
        // transform, and the BlockerPrefab component is then read back from the spawned object.
        var instance = _pool.Spawn ((customBlockerPrefab ?? blockerPrefab).transform)
            .GetComponent<BlockerPrefab>();
        instance.transform.position = worldPosition.AsVector3;
        // The position is set before Initialize, so the instance already sits at its world
        // position when it receives the pool.
        instance.Initialize(_pool);

        return instance;
    }

    [Serializable]
    private class BiomeBlockerSetupDictionary: UDictionary<BiomeType, BiomeBlockerSetup> {}

    [Serializable]
    private class BiomeBlockerSetup
    {
        public BlockerPrefab SidewalkPrefab;
        public BlockerPrefab StreetBlockerPrefab;
    }

    [Serializable]
    private class MeshCollection
    {
        [SerializeField]
        private List<Transform> _prefabs = new List<Transform>();

        public BlockerPrefab GetRandom (SpawnPool _pool)
        {
            return _pool.Spawn ( RandomE.GetRandom ( _prefabs ) )
                .GetComponent<BlockerPrefab>();
        }
    }
}

/**
 * @}
 * @}
 * @}
 */
