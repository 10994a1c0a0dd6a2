/*
 * Lays out street, centre stripe, sidewalk and filler ground meshes for a run of logical rows.
 * Initialize creates the row table, and RegisterSection adds one LaneInformation per logical row.
 * RegisterBlockedTile marks tiles that other content occupies. PlaceGraphics then walks the rows,
 * merging consecutive clear rows into segments of up to MaxSegmentLength through
 * GetDistanceToNextInterruption. Rows in map.HorizontalStreetLanes, rows of another curve and the
 * opening rows of a direction-changing curve break these segments.
 */
namespace _WildCity.Procedual
{
    using THUtils;
    using System.Collections.Generic;
    using System.Linq;
    using _WildCity.Map;
    using UnityEngine;
    using _WildCity.Procedual.GraphicsSections;

    public class StreetGraphicsManager : ScriptableSingleton<StreetGraphicsManager>
    {
        /// <summary>
        /// Upper bound on rows merged into one segment; the sidewalk clamp to 8 never lowers it.
        /// </summary>
        private const int MaxSegmentLength = 6;

        [SerializeField] private Mesh _verticalStripesMesh;
        public VaryingLengthMesh CarTrailsMesh { get { return _carTrailMesh; } }
        [SerializeField] private Mesh _horizontalStripesMesh;
        public Mesh VerticalStripesMesh { get { return _verticalStripesMesh; } }
        public Mesh HorizontalStripesMesh { get { return _horizontalStripesMesh; } }
        [SerializeField] private VaryingLengthMesh _carTrailMesh;
        [SerializeField] private Mesh _streetLampMesh;
        public Mesh StreetLampMesh { get { return _streetLampMesh; } }

        private enum StreetArea
        {
            Street,
            RightSidewalk,
            LeftSidewalk,
            RightInner,
            LeftInner
        }

        /// <summary>
        /// Per-row record of the lane width in tiles, its curve, and which tiles are blocked,
        /// indexed 0 to Width - 1.
        /// </summary>
        private class LaneInformation
        {
            public readonly Curve Curve;
            public readonly int Width;
            public readonly int SidewalkWidth;
            private bool[] _nonTiles;

            public LaneInformation(int width, Curve curve)
            {
                this.Width = width;
                this.Curve = curve;
                // Lanes of 7 or more tiles get two-tile sidewalks, narrower ones get one.
                if (width > 6)
                    this.SidewalkWidth = 2;
                else this.SidewalkWidth = 1;
                _nonTiles = new bool[width];
            }

            /// <summary>
            /// Is this lane fully completed and and not interrupted by traffic lights or sectionst etc
            /// </summary>
            public bool IsStreetComplete(StreetArea streetArea)
            {
                // Sidewalk areas check the outer tile, inner areas the next one in. Street checks
                // the middle span: width 8 with two-tile sidewalks checks tiles 2 to 5.
                switch (streetArea)
                {
                    case StreetArea.LeftSidewalk:
                        return !_nonTiles[0];
                    case StreetArea.LeftInner:
                        return !_nonTiles[1];
                    case StreetArea.RightSidewalk:
                        return !_nonTiles[Width - 1];
                    case StreetArea.RightInner:
                        return !_nonTiles[Width - 2];
                    default:
                        for (int i = SidewalkWidth; i < Width - SidewalkWidth; i++)
                        {
                            if (_nonTiles[i])
                                return false;
                        }
                        return true;
                }
            }

            public void RegisterBlockedTile(int horizontalPosition)
            {
                // Positions are centred on the lane: for width 8, -4 maps to tile 0 and 3 to tile
                // 7. Positions outside the lane are ignored.
                int offset = horizontalPosition + (Width / 2);
                if (offset < _nonTiles.Length && offset >= 0)
                    _nonTiles[offset] = true;
            }

            public bool IsTileFree(int position)
            {
                // For right-running curves the index is mirrored: with 8 tiles, position 2 reads
                // tile 5.
                if (Curve.IsRightDirection)
                    return !_nonTiles[(_nonTiles.Length - (1 + position))];
                else
                    return !_nonTiles[position];
            }
        }

        /// <summary>
        /// Keyed by logical row position; _logicalEndPosition is one past the last registered row.
        /// </summary>
        private Dictionary<int, LaneInformation> _laneInfos;
        private int _logicalEndPosition;

        public void Initialize()
        {
            _laneInfos = new Dictionary<int, LaneInformation>();
        }

        public void RegisterSection(int logicalStartPosition, int length, Curve curve)
        {
            for (int i = logicalStartPosition; i < logicalStartPosition + length; i++)
            {
                // Dictionary.Add throws on a key that already exists, so registered sections must
                // not overlap.
                _laneInfos.Add(i, new LaneInformation(curve.Width, curve));
            }
        }

        public void RegisterBlockedTile(int logicalPosition, Point relativePosition)
        {
            // relativePosition.Y picks the row relative to logicalPosition, and X is the centred
            // horizontal position within it.
            _laneInfos[logicalPosition + relativePosition.Y].RegisterBlockedTile(relativePosition.X);
        }

        public void PlaceGraphics(GenericGraphicsLayout layout, SectionMap map)
        {
            // The range runs from the first key to one past the last key in the dictionary's
            // enumeration order. Every row between them must be registered, since the loops below
            // index _laneInfos for each row.
            int startPosition = _laneInfos.Keys.ToArray()[0];
            _logicalEndPosition = _laneInfos.Keys.ToArray()[_laneInfos.Count - 1] + 1;

            PlaceStreetTiles(map, startPosition);
            PlaceCenterStripes(layout, map, startPosition);

            //downwards == positive
            PlaceSidewalkTiles(layout, map, startPosition, StreetArea.RightSidewalk);
            PlaceSidewalkTiles(layout, map, startPosition, StreetArea.RightInner);

            PlaceSidewalkTiles(layout, map, startPosition, StreetArea.LeftSidewalk);
            PlaceSidewalkTiles(layout, map, startPosition, StreetArea.LeftInner);

            PlaceStreetLamps(layout, map, startPosition);

            for (int i = startPosition; i < _logicalEndPosition; i++)
            {
                // Rows blocked horizontally that are not street lanes get one ground tile strip on
                // each side.
                if (map.HorizontalBlocked.Contains(i) && !map.HorizontalStreetLanes.Contains(i))
                {
                    SpecialVisuals.PlaceSideGround(i, _laneInfos[i].Curve, 1, true);
                    SpecialVisuals.PlaceSideGround(i, _laneInfos[i].Curve, 1, false);
                }
            }
        }

        private void PlaceStreetLamps(GenericGraphicsLayout layout, SectionMap map, int startPosition)
        {
            for (int i = startPosition; i < _logicalEndPosition; i++)
            {

            }
        }

        /// <summary>
        /// Places street tiles, creates longest possible segments
        /// </summary>

        private void PlaceStreetTiles(SectionMap map, int startPosition)
        {
            // The row advances by the segment just handled, or by one when the segment length is
            // 0.
            for (int i = startPosition; i < _logicalEndPosition;)
            {
                bool spawnable;
                int segmentLength = GetDistanceToNextInterruption(i, map.HorizontalStreetLanes, StreetArea.Street, out spawnable);
                if (segmentLength < 0)
                {
                    break;
                }

                LaneInformation lane = _laneInfos[i];

                // Park rows never get a long strip; they go to the per-tile path, which places
                // tiles only where nothing is blocked.
                if (lane.Curve.Biome.BiomeType == BiomeType.Park)
                {
                    segmentLength = 0;
                    spawnable = true;
                }

                // A segment covers the road between the sidewalks: width 8 with two-tile sidewalks
                // gives a 4-wide strip starting at 2.
                if (segmentLength > 0 && lane.Width > 2)
                {
                    SpecialVisuals.PlaceStreetTile(i, lane.Curve,
                        lane.Width - (2 * lane.SidewalkWidth),
                        lane.SidewalkWidth,
                        segmentLength,
                        lane.Curve.Biome.StreetMesh);
                }
                else if (!map.HorizontalStreetLanes.Contains(i) && spawnable)
                {
                    // Fallback for a zero-length segment: single tiles on each free road tile. It
                    // is skipped for street-lane rows and for the opening rows of a
                    // direction-changing curve, which are not spawnable.
                    for (int j = lane.SidewalkWidth; j < lane.Width - lane.SidewalkWidth; j++)
                    {
                        if (lane.IsTileFree(j))
                        {
                            SpecialVisuals.PlaceStreetTile(i, lane.Curve,
                            1,
                            j,
                            1,
                            lane.Curve.Biome.StreetMesh);
                        }
                    }
                }

                i += Mathf.Max(1, segmentLength);
            }
        }

        /// <summary>
        /// Places streetmarkings on the centerlines of the road
        /// </summary>
        private void PlaceCenterStripes(GenericGraphicsLayout layout, SectionMap map, int startPosition)
        {
            // i is moved on before its row is read: the last row it may reach is the last registered one
            for (int i = startPosition; i < _logicalEndPosition - 1;)
            {
                // Rows that are skipped advance by one. After a stripe is placed, i advances once
                // more, so stripes land at least two rows apart.
                i += 1;
                if (map.HorizontalStreetLanes.Contains(i))
                    continue;

                var curve = _laneInfos[i].Curve;
                // The first six rows of a curve that changes direction get no stripe.
                if (i - curve.LogicalStartPosition <= 5 && curve.IsChangingDirection)
                    continue;

                LaneInformation lane = _laneInfos[i];

                // Lanes narrower than 6 tiles get no centre stripe.
                if (lane.Width < 6)
                    continue;

                if (lane != null)
                {
                    PlaceCenterStripe(layout, i, lane.Curve);
                }
                i += 1;
            }
        }

        /// <summary>
        /// Places sidwalk tiles for both side of a lane (road)
        /// </summary>
        private void PlaceSidewalkTiles(GenericGraphicsLayout layout, SectionMap map, int startPosition, StreetArea area)
        {
            for (int i = startPosition; i < _logicalEndPosition;)
            {
                LaneInformation lane = _laneInfos[i];

                // Inner sidewalk rows exist only on lanes with two-tile sidewalks.
                if (area == StreetArea.LeftInner || area == StreetArea.RightInner)
                {
                    if (lane.SidewalkWidth <= 1)
                    {
                        i++;
                        continue;
                    }
                }

                int horizontalOffset = 0;
                // The offset counts tiles from one edge: 1 and 2 for the right side, Width and
                // Width - 1 for the left. PlaceSidewalkTiles later centres it.
                switch (area)
                {
                    case StreetArea.RightSidewalk:
                        {
                            horizontalOffset = 1;
                            break;
                        }
                    case StreetArea.LeftSidewalk:
                        {
                            horizontalOffset = lane.Width;
                            break;
                        }
                    case StreetArea.RightInner:
                        {
                            horizontalOffset = 2;
                            break;
                        }
                    case StreetArea.LeftInner:
                        {
                            horizontalOffset = lane.Width - 1;
                            break;
                        }
                }
                bool spawnable;
                int segmentLength = GetDistanceToNextInterruption(i, map.HorizontalStreetLanes, area, out spawnable);

                if (segmentLength < 0)
                {
                    break;
                }

                if (segmentLength > 0)
                {
                    // The mesh is picked by this clamped length, and VaryingLengthMesh clamps it
                    // again to its own range.
                    segmentLength = Mathf.Min(segmentLength, 8);
                    PlaceSidewalkTiles(layout, i, lane.Curve, horizontalOffset, segmentLength);
                }

                i += Mathf.Max(1, segmentLength);
            }
        }

        private void PlaceCenterStripe(GenericGraphicsLayout layout, int logicalPosition, Curve curve)
        {
            Point localPosition = new Point(curve.GetWorldPosition(logicalPosition));
            // The stripe is nudged off the row position by one tile or two depending on direction,
            // and rotated 90 degrees for non-right curves.
            if (curve.IsRightDirection)
                localPosition.Y -= 1;
            else localPosition.X -= 2;

            int rotation = curve.IsRightDirection ? 0 : 90;

            layout.AddMesh(
                localPosition,
                curve,
                VerticalStripesMesh,
                Point.One, Vector3.one, Vector3.zero,
                rotation);
        }

        private void PlaceSidewalkTiles(GenericGraphicsLayout layout, int logicalPosition, Curve curve, int horizontalOffset, int length)
        {

            Point localPosition = new Point(curve.GetWorldPosition(logicalPosition));

            // Centres the edge offset: for width 8 and offset 1, a right-running curve gives -3
            // and the other direction gives 3.
            if (curve.IsRightDirection)
                horizontalOffset -= curve.Width / 2;
            else horizontalOffset = -horizontalOffset + curve.Width / 2;

            VaryingLengthMesh mesh = curve.Biome.SidewalkMesh;
            // Right-running curves carry the offset on z and rotate the mesh 90 degrees; the
            // others carry it on x unrotated.
            if (curve.IsRightDirection)
            {
                Vector3 offset = new Vector3(0, 0f, horizontalOffset);
                layout.AddMesh(
                    localPosition,
                    curve, mesh.GetMesh(length), Point.One, Vector3.one, offset, 90);
            }
            else
            {
                Vector3 offset = new Vector3(horizontalOffset, 0, 0);
                layout.AddMesh(
                    localPosition,
                    curve, mesh.GetMesh(length), Point.One, Vector3.one, offset, 0);
            }
        }


        /// <summary>
        /// Are there interuptions that might block the way.
        /// </summary>
        private int GetDistanceToNextInterruption(int logicalPosition, List<int> horizontalLanes, StreetArea streetArea, out bool partlySpawnable)
        {
            // partlySpawnable turns false only in the curve-start cut-off below.
            partlySpawnable = true;
            if (logicalPosition >= _logicalEndPosition || _laneInfos[logicalPosition] == null)
            {
                return 0;
            }

            int distanceCheck = MaxSegmentLength;
            // The look-ahead stops at the end of the range: end 20 and position 17 allow only 3
            // rows.
            if (distanceCheck + logicalPosition > _logicalEndPosition)
            {
                distanceCheck = _logicalEndPosition - logicalPosition;
            }

            Curve associatedCurve = _laneInfos[logicalPosition].Curve;

            //Cut off start and ends
            if (logicalPosition - associatedCurve.LogicalStartPosition <= associatedCurve.Width - 1 && associatedCurve.IsChangingDirection)
            {
                partlySpawnable = false;
                return 0;
            }

            for (int i = 0; i < distanceCheck; i++)
            {
                LaneInformation lane = _laneInfos[i + logicalPosition];
                if (lane == null)
                {
                    return i - 1;
                }
                // The count stops before the first row that is blocked for this area, is a
                // horizontal lane, or belongs to another curve. A blocked first row gives 0, and
                // callers then step by one row.
                if (!lane.IsStreetComplete(streetArea) || horizontalLanes.Contains(i + logicalPosition) || lane.Curve != associatedCurve)
                {
                    return i;
                }
            }
            // Every checked row was clear, so the whole checked distance is one segment.
            return distanceCheck;
        }
    }
}
