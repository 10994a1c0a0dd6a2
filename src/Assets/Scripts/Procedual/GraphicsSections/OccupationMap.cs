/*
 * Boolean grid, length by width, recording which cells a section's components have claimed;
 * MarkPoint fills a rectangle and IsFree tests one, each given by a start cell and a size.
 */
using UnityEngine;
using _WildCity.Map;

namespace _WildCity.Procedual.GraphicsSections
{
    public class OccupationMap
    {
        private bool[,] _map;
        private readonly int _length;
        private readonly int _width;

        public OccupationMap(int length, int width)
        {
            this._length = length;
            this._width = width;
            this._map = new bool[length, width];
        }

        public void MarkPoint(Point pos, Point size)
        {
            // Cells outside the grid are skipped, so a rectangle hanging over an edge marks only
            // its inside part.
            for (var x = 0; x < size.X; x ++)
            {
                for (var y = 0; y < size.Y; y ++)
                {
                    if (pos.X + x < 0 || pos.Y + y < 0 || pos.X + x >= this._length || pos.Y + y >= this._width)
                    {
                        continue;
                    }
                    this._map[pos.X + x, pos.Y + y] = true;
                }
            }
        }

        public bool IsFree(Point pos, Point size)
        {
            // A rectangle reaching outside the grid is never free: with length 10, X 8 and size 3,
            // the last cell is 10, out of range.
            if (pos.X < 0 || pos.Y < 0 || pos.X + size.X - 1 >= this._length || pos.Y +size.Y - 1 >= this._width)
            {
                return false;
            }

            for (var x = 0; x < size.X; x++)
            {
                for (var y = 0; y < size.Y; y++)
                {
                    if (this._map[pos.X + x, pos.Y + y])
                    {
                        return false;

                    }
                }
            }
            return true;
        }
    }
}
