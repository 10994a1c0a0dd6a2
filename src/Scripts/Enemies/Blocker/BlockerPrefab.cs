/*
 * Pooled blocker that shows a random mesh from its list each time it is enabled and exposes a
 * weight. Initialize must be called with the owning pool before Unspawn, which despawns into it.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using ProceduralToolkit;

[RequireComponent(typeof(MeshFilter))]
public class BlockerPrefab : MonoBehaviour
{
    private MeshFilter _meshFilter;
    [SerializeField]
    private List<Mesh> _meshes;

    [SerializeField]
    private int _weight = 10;

    [SerializeField]
    public AnimationCurve DestructionY;

    [SerializeField]
    public float DestructionRandomXZ = 5f;

    private SpawnPool _pool;

    public int Weight
    {
        get { return _weight; }
    }

    public void Initialize(SpawnPool pool)
    {
        _pool = pool;
    }

    /// <summary>
    /// Runs on every pool respawn, so the mesh is re-rolled each time; the MeshFilter is fetched
    /// once and cached.
    /// </summary>
    void OnEnable()
    {
        if (_meshFilter == null)
        {
            _meshFilter = GetComponent<MeshFilter>();
        }
        _meshFilter.mesh = _meshes.GetRandom();
    }

    /// <summary>
    /// Requires Initialize first; otherwise _pool is null.
    /// </summary>
    public void Unspawn()
    {
        _pool.Despawn(transform);
    }
}
