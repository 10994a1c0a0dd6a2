/*
 * Zero-length section that turns the street to the opposite direction, plus the trigger type that
 * turns the player through that corner. OnCreateSection flips the shared direction and computes
 * the corner's world position from the street width. It then queues a CurveSpaceSection of that
 * width and records where the next curve may come. InitializeSection builds the new Curve from
 * those values, taking its biome from the previous section. FillGameplayLayout covers the turn
 * area with walkable tiles and CameraTurnTrigger objects. Each trigger turns the player onto the
 * curve either on entry or when the player jumps in the new direction.
 */
using System;
using System.Collections.Generic;
using THUtils;
using _WildCity.Map;
using _WildCity.Procedual.GameplayModules;
using UnityEngine;
using UnityEngine.Assertions;
using Object = UnityEngine.Object;
using Point = _WildCity.Map.Point;

namespace _WildCity.Procedual.Sections
{
    public class CurveSection : Section
    {
        private Point _curveWorldPosition;
        private SectionDirection _direction;
        private int logicalPosition;
        private Curve _curve;


        public override int Length
        {
            get { return 0; }
        }

        public override void InitializeSection(Section prev)
        {
            base.InitializeSection(prev);

            // prev must not be null, so a curve section cannot be the first section added; the
            // biome carries over from the previous curve.
            _curve = new Curve(_curveWorldPosition, LogicalStartPosition, _direction, SectionMap.ContinuousParameters.StreetWidth, prev.CurrentCurve.Biome);
            CurrentCurve = _curve;
            THUtils.Singleton<MapManager>.Instance.CurveMap.AddCurve(_curve);
        }

        protected override internal void OnCreateSection()
        {
            var sectionParams = SectionMap.ContinuousParameters;

            if (sectionParams.Direction == SectionDirection.Right)
                sectionParams.Direction = SectionDirection.Left;
            else
                sectionParams.Direction = SectionDirection.Right;

            _direction = sectionParams.Direction;

            int width = sectionParams.StreetWidth;

            // With width 6 the local corner is (-3, 2) for Right and (2, 3) for Left; integer
            // division truncates toward zero for odd widths.
            if (sectionParams.Direction == SectionDirection.Right)
            {
                _curveWorldPosition = GetWorldPosition(new Point(-width / 2, width / 2 - 1));
            }
            else
            {
                _curveWorldPosition = GetWorldPosition(new Point(width / 2 - 1, width / 2));
            }

            sectionParams.WorldPosition = _curveWorldPosition;

            var spaceSection = Object.Instantiate(SectionAtlas.GetCodeSectionByType<CurveSpaceSection>());
            spaceSection.SetWidth(width);
            SectionMapGenerator.SpawnNext(spaceSection);

            // The last curve is recorded at logical position plus width, e.g. position 40 with
            // width 6 gives 46.
            sectionParams.LastCurvePosition = sectionParams.LogicalPosition + width;
            sectionParams.DistanceToNextCurve = CurveManager.GetDistanceToNextCurve();
        }

        protected override void FillGameplayLayout()
        {
            base.FillGameplayLayout();

            // One delayed trigger sits on local row 0, then a grid covers local rows 1 to
            // StreetWidth - 1. Only the last row turns instantly, e.g. width 4 gives Right columns
            // -2 to 1 on rows 1 to 3, with row 3 instant.
            PlaceTurnTrigger(StreetWidth / 2 - 1, 1, _curve, false);
            for (int x = 1; x < StreetWidth; x++)
            {
                for (int y = -StreetWidth / 2; y < StreetWidth / 2; y++)
                {
                    PlaceTurnTrigger(y, x + 1, _curve, x == StreetWidth - 1);
                }
            }
        }

        private void PlaceTurnTrigger(int x, int y, Curve curve, bool instantTurn)
        {
            Point localPoint = new Point();
            if (_direction == SectionDirection.Left)
            {
                // Left mirrors the column with -x - 1, so 0 becomes -1 and -2 becomes 1. Both
                // directions shift the row down by one.
                localPoint = new Point(-x - 1, y - 1);
            }
            else
            {
                localPoint = new Point(x, y - 1);
            }

            AddGameplayElement(localPoint, new MapElementWalkable());

            Point worldPoint = GetWorldPosition(localPoint);
            var mode = instantTurn
                ? CameraTurnTrigger.TurnTriggerMode.TurnInstantly
                : CameraTurnTrigger.TurnTriggerMode.TurnOnPlayerTurn;
            var trigger = new CameraTurnTrigger(this, localPoint, curve, mode);
        }

        public override List<StreetTileInformation> GetStreetTiles()
        {
            // Callers of GetStreetTiles always get an empty list from a curve.
            return new List<StreetTileInformation>(0);
        }
    }

    /// <summary>
    /// Turns the player onto its curve at most once, and does nothing while the camera is already
    /// on that curve.
    /// </summary>
    class CameraTurnTrigger : PlayerTrigger
    {
        private readonly Curve _curve;
        private readonly TurnTriggerMode _turnTriggerMode;

        public enum TurnTriggerMode
        {
            TurnOnPlayerTurn,
            TurnInstantly
        }

        private bool _wasFired;

        /// <summary>
        /// Static and shared by every trigger; compared with the curve's direction to detect a jump
        /// into the turn.
        /// </summary>
        public static Vector2 CurrentPlayerJumpDirection { get; set; }

        public CameraTurnTrigger(ISectionPlacement sectionPlacement, Point position, Curve curve, TurnTriggerMode turnTriggerMode) : base(sectionPlacement, position)
        {
            _curve = curve;
            _turnTriggerMode = turnTriggerMode;
        }

        protected override void OnPlayerEnter()
        {
            if (THUtils.Singleton<CameraController>.Instance.CurrentCurve == _curve)
            {
                return;
            }

            if (_turnTriggerMode == TurnTriggerMode.TurnInstantly && !_wasFired)
            {
                DoTurn();
                _wasFired = true;
            }
        }

        protected override void OnPlayerTryLeave()
        {
            if (THUtils.Singleton<CameraController>.Instance.CurrentCurve == _curve)
            {
                return;
            }

            if (_turnTriggerMode == TurnTriggerMode.TurnOnPlayerTurn)
            {
                // Matches a jump up for a left curve or a jump right for a right curve.
                if (((CurrentPlayerJumpDirection == Vector2.up && _curve.IsRightDirection == false) ||
                     (CurrentPlayerJumpDirection == Vector2.right && _curve.IsRightDirection == true)) && !_wasFired)
                {
                    // The turn runs in the camera's next fixed update, while _wasFired is set
                    // right away so later leave attempts queue no second turn.
                    THUtils.Singleton<CameraController>.Instance.DelayExecNextFixedUpdate(() =>
                    {
                        DoTurn();
                    });
                    _wasFired = true;
                }
            }
        }

        private void DoTurn()
        {
            THUtils.Singleton<Player>.Instance.Turn(_curve);
        }
    }
}
