/*
 * A grid tile built from a world position by rounding x and z to the nearest integer. It converts
 * back to a Vector3 at height 0, can be added, subtracted and scaled, and compares by value, so it
 * can key dictionaries.
 */
using System;
using UnityEngine;

namespace _WildCity.Map
{
    /// <summary>
    /// A tile of the map grid: X is the world x, Y is the world z.
    /// </summary>
    [Serializable]
    public struct Point : IEquatable<Point>
    {
        public static readonly Point Zero = new Point(0, 0);
        public static readonly Point One = new Point(1, 1);

        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public Point(Vector3 worldPosition)
        {
            // Mathf.RoundToInt rounds halves to even, so x 0.5 gives 0 and 1.5 gives 2; tile
            // borders lie at half units.
            X = Mathf.RoundToInt(worldPosition.x);
            Y = Mathf.RoundToInt(worldPosition.z);
        }

        public Vector3 AsVector3
        {
            get { return new Vector3(X, 0f, Y); }
        }

        public static Point operator +(Point a, Point b)
        {
            return new Point(a.X + b.X, a.Y + b.Y);
        }

        public static Point operator -(Point a, Point b)
        {
            return new Point(a.X - b.X, a.Y - b.Y);
        }

        public static Point operator *(Point a, int factor)
        {
            return new Point(a.X * factor, a.Y * factor);
        }

        public static Vector3 operator +(Point a, Vector3 b)
        {
            return a.AsVector3 + b;
        }

        public static bool operator ==(Point a, Point b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Implicit, so a Point goes wherever a Vector3 is expected; the way back is explicit
        /// because rounding drops the fraction.
        /// </summary>
        public static implicit operator Vector3(Point point)
        {
            return point.AsVector3;
        }

        public static explicit operator Point(Vector3 worldPosition)
        {
            return new Point(worldPosition);
        }

        public bool Equals(Point other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Point && this == (Point)obj;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by the odd 397 spreads X before the XOR with Y, so (1, 2) hashes to
                // 397 ^ 2 = 399; unchecked lets large X wrap instead of throwing.
                return (X * 397) ^ Y;
            }
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", X, Y);
        }
    }
}
