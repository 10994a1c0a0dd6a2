/*
 * Gives a gameplay module the section it fills: its length, start, rotation, direction and curve,
 * ways to add gameplay elements, meshes, transforms and collision objects at points, conversion of
 * local positions and directions to world ones, and queries on free, walkable and sidewalk
 * positions.
 */
using System.Collections.Generic;
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Procedual
{
    /// <summary>
    /// What the gameplay modules and special visuals see of the section they fill: its layout and where to place things.
    /// </summary>
    public interface ISectionPlacement
    {
        int Length { get; }

        int SectionStartPosition { get; }

        int RotationOffset { get; }

        SectionDirection SectionDirection { get; }

        Curve CurrentCurve { get; }

        /// <summary>
        /// Both flags default to true, so a caller opts out of the start or stop distance function
        /// rather than in.
        /// </summary>
        void AddGameplayElement(Point point, MapElement element, bool addStartDistanceFunction = true, bool addStopDistanceFunction = true);

        /// <summary>
        /// new Vector3() is the only Vector3 default C# allows here, which gives a zero offset.
        /// </summary>
        void AddGraphicsElement(Point point, Mesh mesh, Direction rotation = Direction.D0, bool castShadow = true, Vector3 placementOffset = new Vector3());

        void AddGraphicsElement(Point point, Transform transform, Direction rotation = Direction.D0, bool castShadow = true);

        void AddCollisionObject(Point point, ICollisionObject collisionObject);

        float ConvertRelativeToAbsoluteDirection(float direction);

        Point GetWorldPosition(Point position);

        List<Point> GetFreePlayerPath();

        List<int> GetAllXPositions();

        List<int> GetStreetXPositions();

        List<IGameplayModule> GetUsedModules();

        bool IsFree(Point point);

        bool IsWalkable(Point point);

        bool IsLocalXPositionSidewalk(int localX);

        void MarkHorizontalStreetPosition(int yPosition);
    }
}
