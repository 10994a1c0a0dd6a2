/*
 * Streams static environment graphics along the track. Start prepares pools, materials and both
 * environment placers, then subscribes to two CameraNotifier events. TrySpawnRow spawns layout
 * tiles in blocks of eight rows under a batch holder that is statically batched.
 * CameraBottomPositionChanged unspawns rows up to the reported position. Each spawned tile is
 * recorded with a per-curve helper under the logical row where it ends, and that helper later
 * despawns it with a lag that grows near the next curve. SetGraphicsLayout must be called before
 * Start, because Start builds the placers from the layout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using _WildCity.Procedual;
using THUtils;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

namespace _WildCity.Map
{
    public class GraphicsManager : Singleton<GraphicsManager>
    {
        public GenericGraphicsLayout GenericLayout
        {
            get
            {
                return _genericLayout;
            }
        }

        /// <summary>
        /// Both positions are reset here, so spawning starts at row -19 and unspawning follows from
        /// row -20. Both placers check every row from -10 to LevelLength + 49 up front.
        /// </summary>
        public void Start()
        {
            _spawnPool = PoolManager.Pools["Graphics"];
            ScriptableSingleton<MaterialSettings>.Instance.RefreshGlobalShaderKeywords();
            Application.targetFrameRate = 60;
            _nextSpawnPosition = -19;
            _logicalUnspawnPosition = -20;
            THUtils.SingletonAutoInstance<CameraNotifier>.Instance.TrySpawnRow += TrySpawnRowAt;
            THUtils.SingletonAutoInstance<CameraNotifier>.Instance.CameraBottomPositionChanged += UnspawnRows;
            _innerEnvi = new Procedual.GraphicsSections.EnviormentGraphicsPlacer(true, _genericLayout);
            _outerEnvi = new Procedual.GraphicsSections.EnviormentGraphicsPlacer(false, _genericLayout);
            _meshHolderPrefab.GetComponent<MeshRenderer>().material = ScriptableSingleton<MaterialSettings>.Instance.GetMaterial(MaterialSettings.MaterialPurpose.StaticBatch);
            for (int i = -10; i < Singleton<MapManager>.Instance.LevelLength + 50; i++)
            {
                _innerEnvi.CheckSpawnRow(i);
                _outerEnvi.CheckSpawnRow(i);
            }
            // _helpers must exist before any tile is spawned, because SpawnGraphicsTile registers
            // every tile in it.
            _helpers = new Dictionary<Curve, GraphicsManager.GraphicsSpawnHelper>();
            // With _placeAllGraphics, every row in the layout is spawned now by draining each
            // enumerator; these tiles are not parented to a batch holder.
            if (_placeAllGraphics)
            {
                foreach (int logicalPosition in _genericLayout._map.Keys)
                {
                    IEnumerator<Transform> enumerator = SpawnAtLogicalPosition(logicalPosition);
                    while (enumerator.MoveNext())
                    {
                    }
                }
            }
        }

        public void SetGraphicsLayout(GenericGraphicsLayout graphicsLayout)
        {
            _genericLayout = graphicsLayout;
        }

        /// <summary>
        /// The break means the unspawn position advances by at most one row per event, however far
        /// the reported position moved.
        /// </summary>
        private void UnspawnRows(int newUnspawnPosition, Curve unspawnCurve)
        {
            while (_logicalUnspawnPosition < newUnspawnPosition)
            {
                _logicalUnspawnPosition++;
                TryUnspawnAtLogicalPosition(_logicalUnspawnPosition);
                break;
            }
        }

        private void TryUnspawnAtLogicalPosition(int position)
        {
            foreach (GraphicsSpawnHelper graphicsSpawnHelper in _helpers.Values)
            {
                graphicsSpawnHelper.TryUnspawnAtLogicalPosition(position);
            }
        }

        /// <summary>
        /// Runs only when the requested row reaches _nextSpawnPosition, then moves that marker on
        /// by 8. The block starts at the requested row: with the marker at -19, a request for -19
        /// spawns rows -19 to -12 and moves the marker to -11.
        /// </summary>
        private void TrySpawnRowAt(int logicalPosition, Curve curve)
        {
            if (_nextSpawnPosition <= logicalPosition)
            {
                StartCoroutine(SpawnBatchBlock(logicalPosition));
                _nextSpawnPosition += BatchBlockLength;
            }
        }

        /// <summary>
        /// All rows go into one holder. After the first second since level load, it yields a frame
        /// after each row to spread the cost; before that, a whole block is built within one frame.
        /// Only mesh tiles are yielded and reparented, and Combine batches the holder's children
        /// once all rows are in.
        /// </summary>
        private IEnumerator SpawnBatchBlock(int logicalPosition)
        {
            Transform rowHolder = _spawnPool.Spawn(_batchBlockHolderPrefab.transform, Vector3.zero, Quaternion.identity);
            for (int i = 0; i < BatchBlockLength; i++)
            {
                IEnumerator<Transform> spawnRow = SpawnAtLogicalPosition(logicalPosition + i);
                while (spawnRow.MoveNext())
                {
                    if (spawnRow.Current != null)
                    {
                        spawnRow.Current.parent = rowHolder;
                    }
                }
                if (Time.timeSinceLevelLoad > 1f)
                {
                    yield return null;
                }
            }
            StaticBatchingUtility.Combine(rowHolder.gameObject);
            yield return null;
            yield break;
        }

        /// <summary>
        /// Merges every child mesh except the holder's own into a new mesh on the holder, baking in
        /// each child's world transform, and despawns the source tiles.
        /// </summary>
        private void CombineMeshesInChildren(Transform rowHolder)
        {
            MeshFilter[] meshFilters = rowHolder.GetComponentsInChildren<MeshFilter>(true);
            List<CombineInstance> combineInstances = new List<CombineInstance>();
            for (int i = 0; i < meshFilters.Length; i++)
            {
                if (!(meshFilters[i].transform == rowHolder))
                {
                    CombineInstance combineInstance = default(CombineInstance);
                    combineInstance.mesh = meshFilters[i].sharedMesh;
                    combineInstance.transform = meshFilters[i].transform.localToWorldMatrix;
                    combineInstances.Add(combineInstance);
                    _spawnPool.Despawn(meshFilters[i].transform);
                }
            }
            rowHolder.GetComponent<MeshFilter>().mesh = new Mesh();
            rowHolder.GetComponent<MeshFilter>().mesh.CombineMeshes(combineInstances.ToArray());
        }

        /// <summary>
        /// Tiles are spawned as the enumerator advances, so callers must drain it. Tiles without a
        /// mesh are spawned but not yielded. Yields nothing when the layout has no entry for the
        /// row.
        /// </summary>
        private IEnumerator<Transform> SpawnAtLogicalPosition(int logicalPosition)
        {
            List<GraphicsPlacementHolder> holders;
            if (GenericLayout.TryGetMeshes(logicalPosition, out holders))
            {
                using (List<GraphicsPlacementHolder>.Enumerator enumerator = holders.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        GraphicsPlacementHolder placementHolder = enumerator.Current;
                        Transform tile = SpawnGraphicsTile(logicalPosition, placementHolder);
                        if (tile && placementHolder.HasMesh)
                        {
                            yield return tile;
                        }
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// IsSpawned is set before the empty check, so a holder with neither mesh nor prefab is
        /// also marked and skipped on later calls. A prefab takes precedence. Otherwise the shared
        /// mesh holder prefab gets the holder's mesh, the batching material, the shadow setting,
        /// the scale and the extra placement offset.
        /// </summary>
        private Transform SpawnGraphicsTile(int logicalPosition, GraphicsPlacementHolder holder)
        {
            if (holder.IsSpawned)
            {
                return null;
            }
            holder.IsSpawned = true;
            if (!holder.HasMesh && !holder.HasPrefab)
            {
                return null;
            }
            GameObject tile;
            if (holder.HasPrefab)
            {
                tile = _spawnPool.Spawn(holder.Prefab, (Vector3)holder.Position + holder.Offset.AsVector3, Quaternion.identity).gameObject;
            }
            else
            {
                tile = _spawnPool.Spawn(_meshHolderPrefab, (Vector3)holder.Position + holder.Offset.AsVector3, Quaternion.identity).gameObject;
                tile.GetComponent<MeshFilter>().mesh = holder.Mesh;
                Renderer tileRenderer = tile.GetComponent<Renderer>();
                tileRenderer.material = ScriptableSingleton<MaterialSettings>.Instance.GetMaterial(MaterialSettings.MaterialPurpose.StaticBatch);
                tileRenderer.shadowCastingMode = (holder.CastShadow ? ShadowCastingMode.On : ShadowCastingMode.Off);
                tile.transform.localScale = holder.Scale;
                tile.transform.position += holder.PlacementOffset;
            }
            tile.transform.eulerAngles = new Vector3(0f, (float)holder.Rotation, 0f);
            // A helper is created per curve on first use, along with that curve's following curve,
            // which drives the unspawn lag.
            if (!_helpers.ContainsKey(holder.Curve))
            {
                _helpers.Add(holder.Curve, new GraphicsManager.GraphicsSpawnHelper(holder.Curve, Singleton<MapManager>.Instance.CurveMap.GetNextCurve(holder.Curve, false), _spawnPool));
            }
            // Keyed by the row where the tile's length ends, so its despawn depends on that row
            // plus the helper's lag.
            _helpers[holder.Curve].AddTransform(logicalPosition + holder.LogicalLength, tile.transform);
            return tile.transform;
        }

        /// <summary>
        /// Rows per batch block, and the step by which _nextSpawnPosition advances.
        /// </summary>
        private const int BatchBlockLength = 8;

        [SerializeField]
        private GameObject _meshHolderPrefab;

        [SerializeField]
        private GraphicsBatchHolder _batchBlockHolderPrefab;

        [SerializeField]
        private bool _placeAllGraphics;

        private Dictionary<Curve, GraphicsSpawnHelper> _helpers;

        private GenericGraphicsLayout _genericLayout;

        private SpawnPool _spawnPool;

        private int _logicalUnspawnPosition = -20;

        private int _nextSpawnPosition = -19;

        private Procedual.GraphicsSections.EnviormentGraphicsPlacer _innerEnvi;

        private Procedual.GraphicsSections.EnviormentGraphicsPlacer _outerEnvi;

        /// <summary>
        /// Per-curve record of spawned tiles keyed by their end row; it despawns them as the
        /// unspawn position moves on.
        /// </summary>
        private class GraphicsSpawnHelper
        {
            public GraphicsSpawnHelper(Curve curve, Curve nextCurve, SpawnPool spawnPool)
            {
                Curve = curve;
                NextCurve = nextCurve;
                _spawnPool = spawnPool;
                _unspawnMap = new Dictionary<int, List<Transform>>();
            }

            public void AddTransform(int logicalPosition, Transform transform)
            {
                if (!_unspawnMap.ContainsKey(logicalPosition))
                {
                    _unspawnMap.Add(logicalPosition, new List<Transform>());
                }
                _unspawnMap[logicalPosition].Add(transform);
            }

            /// <summary>
            /// Lags the requested row by 7, or by 17 once the row is more than 10 rows before the
            /// next curve's start. Example: with the next curve at 100, row 95 exceeds 90, so tiles
            /// registered at 78 are despawned; row 80 gives 73. Only that exact shifted row is
            /// checked.
            /// </summary>
            public void TryUnspawnAtLogicalPosition(int logicalPosition)
            {
                if (NextCurve != null && logicalPosition > NextCurve.LogicalStartPosition - 10)
                {
                    logicalPosition -= 10;
                }
                logicalPosition -= 7;
                if (_unspawnMap.ContainsKey(logicalPosition))
                {
                    for (int i = 0; i < _unspawnMap[logicalPosition].Count; i++)
                    {
                        Transform transform = _unspawnMap[logicalPosition][i];
                        // The parent is read before despawning so that its batch holder can still
                        // be told a child left.
                        Transform parent = transform.parent;
                        _spawnPool.Despawn(transform);
                        GraphicsBatchHolder batchHolder = parent.GetComponent<GraphicsBatchHolder>();
                        if (batchHolder != null)
                        {
                            batchHolder.OnDisableChild();
                        }
                    }
                    _unspawnMap.Remove(logicalPosition);
                }
                IsEmpty = (_unspawnMap.Count > 0);
            }

            public readonly Curve Curve;

            public readonly Curve NextCurve;

            public bool IsEmpty;

            private Dictionary<int, List<Transform>> _unspawnMap;

            private SpawnPool _spawnPool;
        }
    }
}
