/*
 * Tracks how far the procedural street generator has advanced along the level and decides where
 * curve sections go. ContinuousParameters holds the running generation state, such as the logical
 * position and the last curve, river and vertical section positions, and CurveManager reads it
 * through SectionMap.ContinuousParameters. CurveManager.Initialize has to run before CheckCurve or
 * GetDistanceToNextCurve, because the distance roll reads the seed from the level parameters it
 * stores. CurveMap keeps the curves in the order they were added, and each Curve is a straight
 * street segment that converts world grid points to a one-dimensional logical position along the
 * street and back.
 */
using AdvancedInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace _WildCity.Procedual
{
    public class ContinuousParameters
    {
        public int LogicalPosition;
        public Map.Point WorldPosition;
        public SectionDirection Direction;
        public int StreetWidth;
        public bool NoMoreHorizontalLanes;

        /// <summary>
        /// Starts far negative so DistanceToLastCurve is huge before the first curve, which leaves
        /// DistanceToClosestCurve decided by the next curve.
        /// </summary>
        public int LastCurvePosition = -100000;

        /// <summary>
        /// Absolute logical position of the next allowed curve; callers see it only as a distance
        /// relative to LogicalPosition.
        /// </summary>
        private int _nextCurvePosition;
        private ProcedualLevelParameters _levelParameters;

        public ContinuousParameters(ProcedualLevelParameters levelParameters)
        {
            _levelParameters = levelParameters;
        }

        public int DistanceToNextCurve
        {
            get
            {
                return _nextCurvePosition - LogicalPosition;
            }

            set
            {
                // The setter can only move the next curve later. With LogicalPosition 50 and the
                // next curve at 60 (distance 10), setting 5 keeps 60, while setting 30 gives 80.
                _nextCurvePosition = Mathf.Max(DistanceToNextCurve, value) + LogicalPosition;
            }
        }

        /// <summary>
        /// Goes negative once generation passes DifficultyManager.LevelLength.
        /// </summary>
        public int DistanceToLevelEnd => DifficultyManager.LevelLength - LogicalPosition;

        public int DistanceToLastCurve => Mathf.Abs(LastCurvePosition - LogicalPosition);

        public bool LastSectionWasCurve
        {
            get; set;
        }

        public int DistanceToClosestCurve => Mathf.Min(DistanceToNextCurve, DistanceToLastCurve);

        public int DistanceToRiver => LogicalPosition - LastRiverPosition;

        public int LastRiverPosition
        {
            get;
            set;
        }

        public int DistanceToVerticalSection => LogicalPosition - LastVerticalSectionPosition;

        public int LastVerticalSectionPosition
        {
            get;
            set;
        }

        public bool EmptyLevel
        {
            get;
            set;
        }

        public bool ManyCurves
        {
            get;
            set;
        }

        public int LastPlayerPathPosition
        {
            get; set;
        }

        public int LevelLengthLeft
        {
            get; set;
        }

        public bool DistanceToNextChillSection
        {
            get; set;
        }

        public int NextHorizontalSectionPosition
        {
            get;
            set;
        }
    }

    public static class CurveManager
    {
        /// <summary>
        /// No curve is placed within this many logical units of the level end or of a biome switch.
        /// </summary>
        private const int MinDistanceToBiomeSwitch = 15;
        private static ProcedualLevelParameters _levelParameters;

        /// <summary>
        /// Stores the parameters for later seeding and schedules the first curve. Levels without
        /// curves request the largest possible distance instead.
        /// </summary>
        public static void Initialize(ProcedualLevelParameters parameters)
        {
            _levelParameters = parameters;
            ContinuousParameters continuousParameters = SectionMap.ContinuousParameters;

            if (parameters.LevelHasCurves)
            {
                continuousParameters.DistanceToNextCurve = GetDistanceToNextCurve();
            }
            else
            {
                continuousParameters.DistanceToNextCurve = int.MaxValue;
            }
        }

        /// <summary>
        /// Called as generation advances, and returns true only when it added a curve section. The
        /// checks run in order: curves disabled, next curve not reached yet, too close to the level
        /// end, then too close to a biome switch. Every rejection clears LastSectionWasCurve.
        /// </summary>
        public static bool CheckCurve(ProcedualLevelParameters parameters, SectionMap map)
        {
            if (!parameters.LevelHasCurves)
            {
                return false;
            }

            ContinuousParameters cp = SectionMap.ContinuousParameters;

            if (cp.DistanceToNextCurve > 0)
            {
                DontSpawnCurve();
                return false;
            }

            if (cp.DistanceToLevelEnd < MinDistanceToBiomeSwitch)
            {
                DontSpawnCurve();
                // Near the level end the next curve is pushed as far as the setter allows, so
                // later calls stop at the distance check.
                cp.DistanceToNextCurve = int.MaxValue;
                return false;
            }

            int distanceToBiomeSwitch = BiomeGenerator.Instance.CurrentBiomeMap.GetDistanceToClosestBiomeSwitch(cp.LogicalPosition);

            if (distanceToBiomeSwitch < MinDistanceToBiomeSwitch)
            {
                DontSpawnCurve();

                // Postpones the curve by the missing clearance. If the switch is 4 units away, the
                // distance becomes 11, because the current distance here is at most 0 and the
                // setter keeps the larger value.
                cp.DistanceToNextCurve = MinDistanceToBiomeSwitch - distanceToBiomeSwitch;
                return false;
            }

            SpawnCurve(map);
            return true;
        }

        /// <summary>
        /// Creates a fresh CurveSection instance, appends it to the map, and records that the last
        /// section was a curve. Horizontal lanes are re-enabled after it.
        /// </summary>
        private static void SpawnCurve(SectionMap map)
        {
            Sections.CurveSection curve = ScriptableObject.CreateInstance<Sections.CurveSection>();

            map.AddSection(curve);

            SectionMap.ContinuousParameters.LastSectionWasCurve = true;
            SectionMap.ContinuousParameters.NoMoreHorizontalLanes = false;
        }

        /// <summary>
        /// Makes LastSectionWasCurve true only immediately after a curve is spawned.
        /// </summary>
        private static void DontSpawnCurve()
        {
            SectionMap.ContinuousParameters.LastSectionWasCurve = false;
        }

        /// <summary>
        /// With ManyCurves the distance is always 20. Otherwise Unity's global random generator is
        /// reseeded with Seed plus LogicalPosition, so the same level and position always roll the
        /// same distance. This also resets the random state for any later caller. A roll that would
        /// land beyond LevelLength returns int.MaxValue.
        /// </summary>
        public static int GetDistanceToNextCurve()
        {
            ContinuousParameters cp = SectionMap.ContinuousParameters;
            if (cp.ManyCurves)
            {
                return 20;
            }

            UnityEngine.Random.seed = _levelParameters.Seed + cp.LogicalPosition;
            int dist = THUtils.UnityUtils.RandomBetween(DifficultyManager.CurveDistance, false);

            if (cp.LogicalPosition + dist > DifficultyManager.LevelLength)
            {
                return int.MaxValue;
            }

            return dist;
        }
    }

    public class CurveMap
    {
        /// <summary>
        /// Set at the end of the constructor, so the most recently constructed map replaces the
        /// previous one.
        /// </summary>
        public static CurveMap Instance;
        public readonly List<Curve> Curves;

        /// <summary>
        /// The start curve's origin lies 1000 units behind the world origin along the start
        /// direction, with logical start -1000. For Right, world point (0,0) gives
        /// 0-(-1000)+(-1000) = 0, so the origin maps to logical position 0. It is flagged as
        /// turning so that lookups which skip non-turning curves still find it. The player yaw is
        /// 90 for Right and 0 otherwise.
        /// </summary>
        public CurveMap(SectionDirection startDirection, int startWidth)
        {
            Curves = new List<Curve>();

            Map.Point origin;
            if (startDirection == SectionDirection.Right)
            {
                origin = new Map.Point(-1000, 0);
            }
            else
            {
                origin = new Map.Point(0, -1000);
            }

            int curveDirYAngle = startDirection == SectionDirection.Right ? 90 : 0;

            Curve startCurve = new Curve(origin, -1000, startDirection, startWidth, BiomeGenerator.Instance.CurrentBiomeMap.GetForPosition(0));

            startCurve.IsChangingDirection = true;

            AddCurve(startCurve);

            Player.Instance.SetStartDirection(curveDirYAngle);

            Instance = this;
        }

        /// <summary>
        /// Returns the last curve starting at or before the position, and by default only turning
        /// curves count. This depends on curves being appended in increasing LogicalStartPosition.
        /// It returns null if none qualifies.
        /// </summary>
        public Curve GetCurveForLogicalPosition(int logicalPosition, bool ignoreNonTurningCurves = true)
        {
            return Curves.LastOrDefault((c) => c.LogicalStartPosition <= logicalPosition && (!ignoreNonTurningCurves || c.IsChangingDirection));
        }

        public int GetLogicalPositionForStreetWorldPos(Map.Point worldPos)
        {
            return GetCurveForWorldPosition(worldPos).GetLogicalPosition(worldPos);
        }

        /// <summary>
        /// Returns the first curve whose own projection of the point falls before the next curve's
        /// start, and falls back to the last curve.
        /// </summary>
        public Curve GetCurveForWorldPosition(Map.Point worldPos)
        {
            for (int i = 0; i < Curves.Count - 1; i++)
            {
                Curve curCurve = Curves[i];
                Curve nextCurve = Curves[i + 1];

                if (curCurve.GetLogicalPosition(worldPos) < nextCurve.LogicalStartPosition)
                {
                    return curCurve;
                }
            }
            return Curves[Curves.Count - 1];
        }

        /// <summary>
        /// A curve is flagged as turning when its direction differs from the previously added
        /// curve.
        /// </summary>
        public void AddCurve(Curve curve)
        {
            if (Curves.Count > 0 && Curves[Curves.Count - 1].Direction != curve.Direction)
            {
                curve.IsChangingDirection = true;
            }

            Curves.Add(curve);
        }

        public Curve GetNextCurve(Curve curve, bool onlyChangingDirection = false)
        {
            // IndexOf returns -1 for a curve not in the list, so the search then starts at index
            // 0. The method returns null when nothing follows.
            int curIndex = Curves.IndexOf(curve);

            for (int i = curIndex + 1; i < Curves.Count; i++)
            {
                if (onlyChangingDirection && !Curves[i].IsChangingDirection)
                {
                    continue;
                }

                return Curves[i];
            }

            return null;
        }

        /// <summary>
        /// Never empty after construction, because the constructor always adds the start curve.
        /// </summary>
        public Curve GetLastCurve()
        {
            return Curves[Curves.Count - 1];
        }
    }

    public class Curve
    {
        public readonly Map.Point Origin;
        public readonly int LogicalStartPosition;
        public readonly SectionDirection Direction;
        public readonly Ray DirectionAsRay;
        public Action OnBecomesActive;

        public readonly int Width;
        public bool IsChangingDirection;
        public GraphicsSections.BiomeHolder Biome;

        public Curve(Map.Point origin, int logicalStartPosition, SectionDirection direction, int width, GraphicsSections.BiomeHolder biome)
        {
            LogicalStartPosition = logicalStartPosition;
            Direction = direction;
            Width = width;
            Origin = origin;
            // Right segments run along +X and all others along +Z, which matches the axis each Get
            // method reads.
            DirectionAsRay = new Ray(Origin.AsVector3, IsRightDirection ? Vector3.right : Vector3.forward);
            Biome = biome;
        }

        public bool IsRightDirection => Direction == SectionDirection.Right;

        /// <summary>
        /// Only the along-street axis counts and the lateral offset is ignored. With origin (10,5),
        /// start 40, direction Right and world point (13,7), the result is 3+40 = 43.
        /// </summary>
        public int GetLogicalPosition(Map.Point worldPos)
        {
            int pos;

            Map.Point relativeStreetPos = worldPos - Origin;

            if (IsRightDirection)
            {
                pos = relativeStreetPos.X;
            }
            else
            {
                pos = relativeStreetPos.Y;
            }

            pos += LogicalStartPosition;

            return pos;
        }

        public float GetLogicalPositionFloat(Vector3 worldPos)
        {
            float pos;

            Vector3 relativeStreetPos = worldPos - Origin.AsVector3;

            if (IsRightDirection)
            {
                pos = relativeStreetPos.x;
            }
            else
            {
                pos = relativeStreetPos.z;
            }

            pos += LogicalStartPosition;

            return pos;
        }

        /// <summary>
        /// For Right segments x and z are swapped so that z always runs along the street and x
        /// across it. Then z is shifted by LogicalStartPosition, and y is unchanged.
        /// </summary>
        public Vector3 GetRelativePosition(Vector3 worldPos)
        {
            worldPos -= Origin.AsVector3;
            Vector3 pos = worldPos;

            if (IsRightDirection)
            {
                pos.x = worldPos.z;
                pos.z = worldPos.x;
            }

            pos.z += LogicalStartPosition;

            return pos;
        }

        /// <summary>
        /// Inverse of GetLogicalPositionFloat. The ray direction is a unit axis, so the distance
        /// walked equals the logical units past the start.
        /// </summary>
        public Vector3 GetWorldPosition(float logicalPosition)
        {
            logicalPosition -= LogicalStartPosition;
            return DirectionAsRay.GetPoint(logicalPosition);
        }

        /// <summary>
        /// Lateral distance from the segment's axis line: z for Right segments, x otherwise.
        /// </summary>
        public float GetHorizontalOffset(Vector3 position)
        {
            if (IsRightDirection)
            {
                return position.z - Origin.AsVector3.z;
            }
            else
            {
                return position.x - Origin.AsVector3.x;
            }
        }
    }
}
