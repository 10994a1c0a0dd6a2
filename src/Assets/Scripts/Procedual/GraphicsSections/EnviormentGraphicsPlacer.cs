/*
 * Fills one side of the track with environment graphics as the map is advanced. Each CheckSpawnRow
 * call compares its logical position with the stored next spawn position. Once that position is
 * reached, it measures a free stretch, asks the current curve's biome for sections covering it,
 * and places their meshes into the shared layout through the static PlaceGraphics overloads. The
 * side flag and next spawn position persist between calls, and the side flips after a
 * direction-changing curve.
 */
using System.Collections.Generic;
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Procedual.GraphicsSections
{
    public class EnviormentGraphicsPlacer
    {
        
        /// <summary>
        /// Caps stretches that end at a blocked row or that have no curve ahead; stretches ending
        /// at a curve are not capped.
        /// </summary>
        const int MaxGraphicsBlockLength = 50;
        /// <summary>
        /// Side this placer fills; flipped after each direction-changing curve, and its negation is
        /// passed as the mirror flag when placing sections.
        /// </summary>
        private bool _isInner;
        private int _nextSpawnPosition;
        private GenericGraphicsLayout _layout;

        public EnviormentGraphicsPlacer(bool isInner, GenericGraphicsLayout layout)
        {
            _isInner = isInner;
            _layout = layout;
            _nextSpawnPosition = -10; // we always start at -10
        }

        public void CheckSpawnRow(int logicalPosition)
        {
            if (logicalPosition > MapManager.Instance.LevelLength)
            {
                return; // nothing more to spawn
            }
            if (_nextSpawnPosition <= logicalPosition)
            {
                // we need to spawn
                if (MapManager.Instance.SectionMap.HorizontalBlocked.Contains(logicalPosition))
                {
                    // A blocked row is skipped by moving the spawn position one row on, so a later
                    // call that reaches it tries again.
                    _nextSpawnPosition += 1; // try without a farm on this position
                    return;
                }

                // we need next positions
                bool isCurve;
                Curve nextCurve;
                var distance = this.GetDistanceToNextHorizontalLane(ref logicalPosition, out isCurve, out nextCurve);

                if (isCurve)
                {
                    Debug.Log(string.Empty);
                }
                
                var curve = MapManager.Instance.CurveMap.GetCurveForLogicalPosition(logicalPosition);
                // The biome picks sections for the distance and writes the next spawn position
                // straight into the field through the out parameter.
                List<GraphicsSection> graphicsSections = curve.Biome.GetSections(distance, logicalPosition, nextCurve, _isInner, isCurve, out _nextSpawnPosition);
                
                var currentCurve = MapManager.Instance.CurveMap.GetCurveForLogicalPosition(logicalPosition);
                for (var i = 0; i < graphicsSections.Count; i++)
                {
                    var graphicsSection = graphicsSections[i];
                    PlaceGraphics(graphicsSection, logicalPosition, currentCurve, _isInner, _layout, !this._isInner);
                    // Sections are laid end to end, e.g. lengths 4 and 6 placed from row 20 start
                    // at rows 20 and 24.
                    logicalPosition += graphicsSection.Length;
                }

                // Past a direction-changing curve the placer continues on the other side; on
                // becoming inner it pulls the next spawn back by the curve width, which the
                // outer-side distance included, and every such curve pulls it back one more row.
                if (isCurve)
                {
                    _isInner = !_isInner;
                    if (_isInner)
                    {
                        _nextSpawnPosition -= nextCurve.Width;
                    }
                    _nextSpawnPosition--;
                }
            }
        }

        /// <summary>
        /// calculates, how long the streak of possible spawnable positions has to be
        /// </summary>
        private int GetDistanceToNextHorizontalLane(ref int logicalPosition, out bool isCurve, out Curve nextCurve)
        {
            isCurve = false;
            nextCurve = null;
            var currentCurve = MapManager.Instance.CurveMap.GetCurveForLogicalPosition(logicalPosition);
            // Takes the first curve in Curves order that starts after the position, so it is the
            // nearest only if Curves is ordered by start; with none, nextCurve stays null.
            foreach (var curve in MapManager.Instance.CurveMap.Curves)
            {
                if (curve.LogicalStartPosition > logicalPosition)
                {
                    nextCurve = curve;
                    break;
                }
            }
            var nextBlock = int.MaxValue;
            
            for (var i = 0; i < MapManager.Instance.SectionMap.HorizontalBlocked.Count; i++)
            {
                var block = MapManager.Instance.SectionMap.HorizontalBlocked[i];
                if (block > logicalPosition)
                {
                    nextBlock = block;
                    break;
                }
            }

            // With no curve ahead or a blocked row before it, the stretch ends at the block; with
            // neither ahead, int.MaxValue minus the position is capped to 50.
            if (nextCurve == null || nextBlock < nextCurve.LogicalStartPosition)
            {
                return Mathf.Min(nextBlock - logicalPosition, MaxGraphicsBlockLength);
            }

            var logical = nextCurve.LogicalStartPosition;
            isCurve = nextCurve.IsChangingDirection;
            // On the outer side a direction-changing curve's width is part of the stretch:
            // position 10, curve at 30, width 4 gives 24 outside and 20 inside.
            if (isCurve && !this._isInner)
            {
                logical += nextCurve.Width;
            }
            return logical - logicalPosition;
        }

        public static void PlaceGraphics(GraphicsSectionBehaviour section, int logicalPosition, Curve currentCurve,
            bool isInner, GenericGraphicsLayout layout, bool invert = false)
        {
            if (section == null)
            {
                return;
            }
            EnviormentGraphicsPlacer.PlaceGraphics(section.GraphicsSection, logicalPosition, currentCurve, isInner, layout, invert);
        }
        
        /// <summary>
        /// Turns each mesh placement of the section into a world cell beside the curve and hands it
        /// to the layout; invert is forwarded as GetMeshes' mirror flag.
        /// </summary>
        public static void PlaceGraphics(GraphicsSection section, int logicalPosition, Curve currentCurve,
            bool isInner, GenericGraphicsLayout layout, bool invert = false)
        {
            if (section == null)
            {
                return;
            }
            List<MeshPositionHolder> meshes = section.GetMeshes(invert);
            foreach (MeshPositionHolder holder  in meshes)
            {
                Point position = holder.Position;
                Point worldPosition = GetWorldPosition(position, holder.Size, logicalPosition, currentCurve, isInner);

                // The rotation enum's integer value serves as degrees, and curves that are not
                // right-directed add a further -90.
                int mirrorCorrection = (int) holder.Rotation;
                int correction = (currentCurve.IsRightDirection) ? 0 : -90;
                Vector3 offset = Vector3.zero;
                Vector3 scale = holder.Scale;
                if (currentCurve.IsRightDirection)
                {
                    offset = new Vector3(holder.Offset.x, holder.Offset.y, holder.Offset.z);
                    if (!isInner)
                    {
                        offset.z *= -1;
                    }
                }
                else
                {
                    // For the other direction the section's axes swap, so offset x and z trade
                    // places, the outer side negates x instead of z, and scale is negated on the
                    // axis matching the rotation.
                    offset = new Vector3(holder.Offset.z, holder.Offset.y, holder.Offset.x);
                    if (!isInner)
                    {
                        offset.x *= -1;
                    }
                    if (holder.Rotation == Direction.D0 || holder.Rotation == Direction.D180)
                    {
                        scale.z *= -1;
                    }
                    else
                    {
                        scale.x *= -1;
                    }
                }
                layout.AddMesh(worldPosition, currentCurve, holder.Mesh, holder.Size, scale, offset, mirrorCorrection + correction, holder.CastShadow);
            }
        }

        /// <summary>
        /// Right-directed curves add the local cell as is and shift sideways on Y; otherwise X and
        /// Y are swapped and the shift goes on X. With width 5 (half is 2 by integer division),
        /// right-directed inner starts at +3 and outer at -2; the other direction gives +2 and -3.
        /// </summary>
        private static Point GetWorldPosition(Point position, Point size, int logicalPosition, Curve curve, bool isInner)
        {
            var positionOnCurve = new Point(curve.GetWorldPosition(logicalPosition));
            if (curve.IsRightDirection)
            {
                if (isInner)
                {
                    return positionOnCurve + position + new Point(0, curve.Width / 2 + 1);
                }

                return positionOnCurve + position + new Point(0, -curve.Width / 2);
            }
            else
            {
                if (isInner)
                {
                    return positionOnCurve + new Point(position.Y, position.X) + new Point(curve.Width / 2, 0);
                }

                return positionOnCurve + new Point(position.Y, position.X) + new Point(-curve.Width / 2 - 1, 0);
            }
        }
    }
}
