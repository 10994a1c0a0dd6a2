/*
 * Collects mesh and prefab placements for later drawing, grouped by the logical position that each
 * placement's curve reports for its map point. Each add call wraps the asset and its transform
 * data in a GraphicsPlacementHolder and appends it to that position's list, and TryGetMeshes hands
 * the list back by position. Each holder derives a logical length from its footprint, rotation and
 * scale, and carries a spawned flag that starts false. A scriptable singleton at the end exposes
 * shared street, wharf and water assets.
 */
using AdvancedInspector;
using System.Collections.Generic;
using UnityEngine;

namespace _WildCity.Procedual
{
    public class GenericGraphicsLayout
    {
        /// <summary>
        /// Keyed by curve logical position. A list exists only once something has been added at
        /// that position, and repeated adds at one position append to it rather than replace it.
        /// </summary>
        public Dictionary<int, List<GraphicsPlacementHolder>> _map = new Dictionary<int, List<GraphicsPlacementHolder>>();

        public void AddMesh(Map.Point point, Curve curve, Mesh mesh, Map.Point size, Vector3 scale, Vector3 placementOffset, int rotation, bool castShadow = false)
        {
            // A null mesh records nothing, not even an empty list for the position.
            if (mesh == null)
            {
                return;
            }

            int logicalPos = curve.GetLogicalPosition(point);

            if (!_map.ContainsKey(logicalPos))
            {
                _map.Add(logicalPos, new List<GraphicsPlacementHolder>());
            }

            GraphicsPlacementHolder holder = new GraphicsPlacementHolder(mesh, point, rotation, size, scale, castShadow, curve);

            holder.PlacementOffset = placementOffset;

            _map[logicalPos].Add(holder);
        }

        /// <summary>
        /// Shorthand for placement with unit scale, no offset and rotation 0; unlike AddMesh's
        /// default, it casts shadows.
        /// </summary>
        public void AddPrefab(Map.Point point, Curve curve, Transform prefab, Map.Point size)
        {
            AddPrefab(point, curve, prefab, size, Vector3.one, Vector3.zero, 0, true);
        }

        public void AddPrefab(Map.Point point, Curve curve, Transform prefab, Map.Point size, Vector3 scale, Vector3 placementOffset, int rotation, bool castShadow)
        {
            if (prefab == null)
            {
                return;
            }

            int logicalPos = curve.GetLogicalPosition(point);

            if (!_map.ContainsKey(logicalPos))
            {
                _map.Add(logicalPos, new List<GraphicsPlacementHolder>());
            }

            GraphicsPlacementHolder holder = new GraphicsPlacementHolder(prefab, point, rotation, size, scale, castShadow, curve);

            holder.PlacementOffset = placementOffset;

            _map[logicalPos].Add(holder);
        }

        public bool TryGetMeshes(int logicalPosition, out List<GraphicsPlacementHolder> meshes)
        {
            // Returns false when nothing was added at that position. On success the list is the
            // one stored in the map, so changes to it show up in later lookups.
            return _map.TryGetValue(logicalPosition, out meshes);
        }
    }

    public class GraphicsPlacementHolder
    {
        public readonly Mesh Mesh;
        public readonly Map.Point Position;
        public readonly Transform Prefab;
        public readonly int Rotation;
        public Vector3 Scale;
        public Map.Point Offset;
        public readonly bool CastShadow;
        public readonly Curve Curve;
        public readonly int LogicalLength;

        public Vector3 PlacementOffset = Vector3.zero;

        public GraphicsPlacementHolder(Mesh mesh, Map.Point position, int rotation, Map.Point size, Vector3 scale, bool castShadow, Curve curve)
        {
            Mesh = mesh;
            Rotation = rotation;
            Position = position;
            Scale = scale;
            IsSpawned = false;
            CastShadow = castShadow;
            Curve = curve;
            // Assigned last because GetUnspawnOffset reads Rotation and Scale, which must already
            // be set.
            LogicalLength = GetUnspawnOffset(size);
        }

        public GraphicsPlacementHolder(Transform prefab, Map.Point position, int rotation, Map.Point size, Vector3 scale, bool castShadow, Curve curve)
        {
            Prefab = prefab;
            Position = position;
            Rotation = rotation;
            Scale = scale;
            IsSpawned = false;
            CastShadow = castShadow;
            Curve = curve;
            LogicalLength = GetUnspawnOffset(size);
        }

        /// <summary>
        /// Each constructor sets only one of Mesh or Prefab, so at most one of these is true.
        /// </summary>
        public bool HasMesh => Mesh != null;

        public bool HasPrefab => Prefab != null;

        public bool IsSpawned
        {
            get; set;
        }

        /// <summary>
        /// Rounds the footprint along one axis up to whole units: rotation 0 or 180 takes size.X,
        /// any other value takes size.Y, multiplied by Scale.z and made positive. Example: size.X
        /// 3, Scale.z 1.5 and rotation 180 give ceil(4.5) = 5.
        /// </summary>
        private int GetUnspawnOffset(Map.Point size)
        {
            if (Rotation == 0 || Rotation == 180)
            {
                return Mathf.CeilToInt(Mathf.Abs(size.X * Scale.z));
            }
            else
            {
                return Mathf.CeilToInt(Mathf.Abs(size.Y * Scale.z));
            }
        }
    }

    /// <summary>
    /// Reached through its singleton instance; the fields are filled in the inspector and only read
    /// here.
    /// </summary>
    public class GenericGraphicsSetup : THUtils.ScriptableSingleton<GenericGraphicsSetup>
    {
        [SerializeField]
        private Mesh _streetCenterStrip;
        [SerializeField]
        private VaryingLengthMesh _wharfMesh;
        [SerializeField]
        private Mesh _waterMesh;

        public Mesh StreetCenterStrip
        {
            get { return _streetCenterStrip; }
        }

        public VaryingLengthMesh WharfMesh
        {
            get { return _wharfMesh; }
        }

        public Mesh WaterMesh
        {
            get { return _waterMesh; }
        }
    }
}
