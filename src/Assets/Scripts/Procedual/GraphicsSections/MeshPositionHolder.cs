/*
 * Holds where and how one mesh is drawn on the section grid. Both constructors finish with
 * DoOffsetCorrection, so Position and Scale after construction already include the rotation shift
 * and the mirroring.
 */
using UnityEngine;
using _WildCity.Map;

namespace _WildCity.Procedual.GraphicsSections
{
    public class MeshPositionHolder
    {
        public Mesh Mesh;
        public Point Position;
        public Direction Rotation;
        public Vector3 Scale;
        public Vector3 Offset;
        public readonly bool CastShadow;
        public Point Size;

        /// <summary>
        /// Scale and offset are taken as given; only the mirroring correction changes them
        /// afterwards.
        /// </summary>
        public MeshPositionHolder(Mesh mesh, Point position, Vector3 scale, Vector3 offset, Point size, bool isMirrored, Direction rotation = Direction.D0, bool castShadow = true)
        {
            this.Mesh = mesh;
            this.Position = position;
            this.Scale = scale;
            this.Offset = offset;
            this.Size = size;
            this.CastShadow = castShadow;
            this.Rotation = rotation;
            this.DoOffsetCorrection(isMirrored);
        }

        /// <summary>
        /// Uses identity scale and zero offset, as the random placements need.
        /// </summary>
        public MeshPositionHolder(Mesh mesh, Point position, Point size, bool isMirrored, Direction rotation = Direction.D0, bool castShadow = true)
        {
            this.Mesh = mesh;
            this.Position = position;
            this.Scale = Vector3.one;
            this.Offset = Vector3.zero;
            this.Size = size;
            this.CastShadow = castShadow;
            this.Rotation = rotation;
            this.DoOffsetCorrection(isMirrored);
        }

        /// <summary>
        /// Mirroring flips the scale axis that lies across the mirror line: x for quarter turns, z
        /// otherwise.
        /// </summary>
        private void DoOffsetCorrection(bool isMirrored)
        {
            if (isMirrored)
            {
                if (this.Rotation == Direction.D90 || this.Rotation == Direction.D270)
                {
                    this.Scale = new Vector3(-this.Scale.x, this.Scale.y, this.Scale.z);
                }
                else
                {
                    this.Scale = new Vector3(this.Scale.x, this.Scale.y, -this.Scale.z);
                }
            }
            // Example: size (2,3) at 90 adds (0,1), so position (4,5) becomes (4,6), then (4,-6)
            // when mirrored.
            this.Position = this.Position + this.GetSizeOffset((int)this.Rotation, this.Size);
            if (isMirrored)
            {
                this.Position.Y *= -1;
            }
        }

        private Point GetSizeOffset(int rotation, Point size)
        {
            // Rotation is read as degrees; adding 3600 keeps the modulo non-negative for angles
            // down to -3600, and any angle that is not a multiple of 90 gets no shift.
            var absoluteRotation = (rotation + 3600) % 360;
            switch (absoluteRotation)
            {
                case 0:
                    return Point.Zero;
                    case 90:
                    return new Point(0, size.X-1);
                case 180:
                    return new Point(size.X - 1, size.Y - 1);
                case 270:
                    return new Point(size.Y - 1, 0);
            }

            return Point.Zero;
        }
    }
}
