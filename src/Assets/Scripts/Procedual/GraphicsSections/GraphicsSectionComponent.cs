/*
 * Turns one serialized graphics setting into the list of MeshPositionHolder placements for a
 * section of the given length and width. GetMeshPlacements chooses a strategy by component type:
 * one fixed mesh at the base position, a stretched ground plane, or up to _count meshes at random
 * cells taken from the whole area or from a stored list of points. Fixed meshes with _occupySpace,
 * and both random strategies, mark cells in the shared OccupationMap, so components handled later
 * cannot reuse cells taken by earlier ones. Fixed and ground placements start from _basePosition
 * as last set by UpdateBasePosition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _WildCity.Data;
using _WildCity.Map;
using AdvancedInspector;
using ProceduralToolkit;
using UnityEngine;

namespace _WildCity.Procedual.GraphicsSections
{
    [Serializable]
    public class GraphicsSectionComponent
    {
        public enum GraphicsComponentType
        {
            FixedMesh,
            Ground,
            RanomPosition,
            RanomPositionFromSelection
        }

        public enum MeshType
        {
            Single,
            Multiple,
        }

        /// <summary>
        /// Although marked as flags, OrientationsToDirection maps only the four single values; any
        /// combined value makes it throw ArgumentOutOfRangeException.
        /// </summary>
        [Flags]
        private enum MeshOrientation
        {
            D0=0,
            D90 = 1,
            D180 = 2,
            D270 = 4,
        }

        /// <summary>
        /// Hidden from the inspector and changed only through UpdateBasePosition; it is the anchor
        /// cell for fixed and ground placements.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private Point _basePosition;

        [SerializeField] private GraphicsComponentType _componentType;
        [SerializeField] private MeshType _meshType;
        [SerializeField, Inspect("IsMultiMesh", false)]
        private Mesh _mesh;

        [SerializeField, Inspect("IsMultiMesh", true)]
        private List<Mesh> _meshes;

        [SerializeField] private MeshOrientation _orientation;

        /// <summary>
        /// Upper limit on meshes placed by the random strategies; fewer are placed once
        /// TryFindPosition fails.
        /// </summary>
        [Inspect("IsMultipleMesh"), SerializeField]
        private int _count;
        
        /// <summary>
        /// Candidate cells for RanomPositionFromSelection; placement works on a copy, so this list
        /// keeps all its entries between calls.
        /// </summary>
        [SerializeField, Inspect("IsRandomFromSelection")]
        private List<Point> _possiblePositions;

        [Inspect("IsFixedMesh"), SerializeField]
        private bool _occupySpace;

        [Inspect("IsFixedMesh"), SerializeField]
        private Vector3 _scale = Vector3.one;

        [Inspect("IsFixedMesh"), SerializeField]
        private Vector3 _offset = Vector3.zero;

        public GraphicsComponentType ComponentType
        {
            get { return _componentType; }
        }

        public MeshType CurrentMeshType
        {
            get { return _meshType; }
        }

        /// <summary>
        /// These private predicates are referenced by name from the Inspect attributes above and
        /// have no other caller here.
        /// </summary>
        private bool IsMultiMesh()
        {
            return _meshType == MeshType.Multiple;
        }

        private bool IsFixedMesh()
        {
            return _componentType == GraphicsComponentType.FixedMesh;
        }

        private bool IsRandomFromSelection()
        {
            return _componentType == GraphicsComponentType.RanomPositionFromSelection;
        }


        private bool IsMultipleMesh()
        {
            return _componentType == GraphicsComponentType.RanomPosition
                   || _componentType == GraphicsComponentType.RanomPositionFromSelection;
        }

        public void UpdateBasePosition(Point p)
        {
            this._basePosition = p;
        }

        /// <summary>
        /// Only Ground reads sectionType and isCurve, and only the random strategies and Ground
        /// read the OccupationMap or the section size in ways that matter; an undefined enum value
        /// throws.
        /// </summary>
        public IEnumerable<MeshPositionHolder> GetMeshPlacements(int length, int width, OccupationMap map,  GraphicSectionType sectionType, bool isCurve, bool isMirror)
        {
            switch (_componentType)
            {
                case GraphicsComponentType.FixedMesh:
                    return this.GetFixedMeshPlacement(length, width, map, sectionType, isCurve, isMirror);
                case GraphicsComponentType.Ground:
                    return this.GetGroundPlacement(length, width, map, sectionType, isCurve, isMirror);
                case GraphicsComponentType.RanomPosition:
                    return this.GetRandomPositionPlacement(length, width, map, sectionType, isCurve, isMirror);
                case GraphicsComponentType.RanomPositionFromSelection:
                    return this.GetRandomPositionFromSelectionPlacement(length, width, map, sectionType, isCurve, isMirror);
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// Even in Multiple mode an empty _meshes list falls back to _mesh; the integer
        /// Random.Range excludes its upper bound, so the index stays within 0..Count-1.
        /// </summary>
        private Mesh GetMesh()
        {
            if (_meshType == MeshType.Single || _meshes.Count == 0)
            {
                return _mesh;
            }

            return _meshes[UnityEngine.Random.Range(0, _meshes.Count)];
        }

        /// <summary>
        /// Lists every top-left cell where the mesh fits wholly inside the section, e.g. length 5,
        /// width 3 and mesh size (2,1) give i 0..3 and j 0..2, so 12 points; a mesh larger than the
        /// section gives an empty list.
        /// </summary>
        private List<Point> GetAreaPositions(int length, int width, Point meshSize)
        {
            var possibleAreas = new List<Point>();
            for (var i = 0; i < length - meshSize.X + 1; i++)
            {
                for (var j = 0; j < width - meshSize.Y + 1; j++)
                {
                    possibleAreas.Add(new Point(i, j));
                }
            }

            return possibleAreas;
        }

        /// <summary>
        /// Draws up to 100 random candidates; a cell that is not free stays in the list and may be
        /// drawn again, while a free one is removed and marked in the map before returning true.
        /// </summary>
        private bool TryFindPosition(Point size, List<Point> possiblePositions, OccupationMap map, out Point position)
        {
            var escape = 100;
            while (possiblePositions.Count > 0  && escape > 0)
            {
                escape--;
                position = possiblePositions.GetRandom();
                if (map.IsFree(position, size))
                {
                    possiblePositions.Remove(position);
                    map.MarkPoint(position, size);
                    return true;
                }
            }

            position = Point.Zero;
            return false;
        }

        /// <summary>
        /// The holder keeps the unrotated mesh size; the rotated footprint is used only to mark the
        /// map, and only when _occupySpace is set.
        /// </summary>
        private IEnumerable<MeshPositionHolder> GetFixedMeshPlacement(int length, int width, OccupationMap map, GraphicSectionType sectionType, bool isCurve, bool isMirror)
        {
            var targetMesh = this.GetMesh();
            var targetMeshSize = MeshSizeHolder.Instance.GetSize(targetMesh);
            var meshHolder = new MeshPositionHolder(targetMesh, _basePosition, _scale, _offset, targetMeshSize, 
                isMirror, OrientationsToDirection(_orientation), true);
            if (_occupySpace)
            {
                // Quarter turns swap the footprint, so a 2x3 mesh at D90 marks 3x2 cells from
                // _basePosition.
                if (_orientation == MeshOrientation.D270 || _orientation == MeshOrientation.D90)
                {
                    map.MarkPoint(_basePosition, new Point(targetMeshSize.Y, targetMeshSize.X));
                }
                else
                {
                    map.MarkPoint(_basePosition, targetMeshSize);
                }
            }
            return new List<MeshPositionHolder> { meshHolder };
        }

        /// <summary>
        /// Ground planes neither mark the map nor cast shadows; scale stretches the mesh to the
        /// section length and a depth of 10, with no rotation.
        /// </summary>
        private IEnumerable<MeshPositionHolder> GetGroundPlacement(int length, int width, OccupationMap map, GraphicSectionType sectionType, bool isCurve, bool isMirror)
        {
            var targetMesh = this.GetMesh();
            var size = new Vector3(length, 1, 10);
            if (isCurve && sectionType == GraphicSectionType.Outer)
            {
                // The offset moves the stretched plane by half its size less one cell, e.g. length
                // 6 gives scale (6,1,10) and offset (2.5,0,4.5).
                var holder = new MeshPositionHolder(targetMesh, _basePosition, size, (size - Vector3.one) * 0.5f, Point.One, isMirror,
                  Direction.D0, false);
                // For an outer curve a second square piece covers the corner past the section end,
                // e.g. length 6 and width 10 give scale (10,1,20) and offset (10.5,-0.001,-0.5).
                var cornerHolder = new MeshPositionHolder(targetMesh, new Point(0, 0), new Vector3(10, 1, width + 10), 
                    new Vector3(5.5f + length - 1, -0.001f, (-width + 10) * 0.5f - 0.5f), Point.One, isMirror,
                  Direction.D0, false);
                return new List<MeshPositionHolder> {holder, cornerHolder};

            }
            
            // Inner curves use the section width as depth instead of the fixed 10.
            if (isCurve && sectionType == GraphicSectionType.Inner)
            {
                    size = new Vector3(length, 1, width);
            }

            // The plane is lowered by 0.001 on top of the centring offset.
            return new List<MeshPositionHolder> { new MeshPositionHolder(targetMesh, _basePosition, size,(size - Vector3.one) * 0.5f + Vector3.down * 0.001f, Point.One, isMirror,
                Direction.D0, false) };
        }

        private IEnumerable<MeshPositionHolder> GetRandomPositionPlacement(int length, int width, OccupationMap map, GraphicSectionType sectionType, bool isCurve, bool isMirrored)
        {
            var targetMesh = this.GetMesh();
            var targetMeshSize = MeshSizeHolder.Instance.GetSize(targetMesh);
            return GetPlacementForPositions(GetAreaPositions(length, width, targetMeshSize), map, this._orientation, isMirrored);
        }

        /// <summary>
        /// Every placement from one call uses the same mesh from a single GetMesh draw, with the
        /// footprint swapped for quarter turns so the map checks match the rotated shape.
        /// </summary>
        private IEnumerable<MeshPositionHolder> GetPlacementForPositions(List<Point> possiblePositions, OccupationMap map, MeshOrientation orientation, bool isMirrored)
        {
            var placements = new List<MeshPositionHolder>();
            Mesh targetMesh = GetMesh();
            Point targetMeshSize = MeshSizeHolder.Instance.GetSize(targetMesh);
            if (orientation == MeshOrientation.D270 || orientation == MeshOrientation.D90)
            {
                targetMeshSize = new Point(targetMeshSize.Y, targetMeshSize.X);
            }

            // Stops at the first failed search, because TryFindPosition has already spent its
            // tries and later attempts would see the same crowded map.
            for (var i = 0; i < _count; i++)
            {
                Point position;
                if (TryFindPosition(targetMeshSize, possiblePositions, map, out position))
                {
                    placements.Add(new MeshPositionHolder(targetMesh, position, targetMeshSize, isMirrored, OrientationsToDirection(this._orientation), true));
                }
                else
                {
                    // no room left
                    break;
                }
            }
            return placements;
        }

        /// <summary>
        /// Forces Single so GetMesh always returns the given mesh, whatever _meshes holds.
        /// </summary>
        public void ManualSetup(Mesh mesh, GraphicsComponentType componentType)
        {
            _mesh = mesh;
            _componentType = componentType;
            _meshType = MeshType.Single;
        }

        private IEnumerable<MeshPositionHolder> GetRandomPositionFromSelectionPlacement(int length, int width, OccupationMap map, GraphicSectionType sectionType, bool isCurve,
            bool isMirrored)
        {
            var possiblePositions = new List<Point>();
            // Copy, because TryFindPosition removes used cells from the list it is given.
            possiblePositions.AddRange(this._possiblePositions);
            return GetPlacementForPositions(possiblePositions, map, this._orientation, isMirrored);
        }

        /// <summary>
        /// Maps each single orientation value to the Direction with the same angle.
        /// </summary>
        private static Direction OrientationsToDirection(MeshOrientation orientation)
        {
            switch (orientation)
            {
                    case MeshOrientation.D0:
                    return Direction.D0;
                case MeshOrientation.D90:
                    return Direction.D90;
                case MeshOrientation.D180:
                    return Direction.D180;
                case MeshOrientation.D270:
                    return Direction.D270;
                default:
                    throw new ArgumentOutOfRangeException("orientation", orientation, null);
            }
        }
    }
}
