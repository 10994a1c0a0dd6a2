/*
 * Places graphics for rows that cross the track, such as streets and rivers, and wide filler
 * ground strips along a curve. Initialize must be called first with the layout that
 * PlaceStreetTile draws into. Per-row elements go through ISectionPlacement at section-local
 * positions. Lanes are registered with SectionMapGenerator at absolute positions, local Y plus the
 * section start. lastYPosition carries the last crossing row between calls, so a crossing directly
 * after another one gets lane stripes.
 */
namespace _WildCity.Procedual
{
    using THUtils;
    using _WildCity.Map;
    using UnityEngine;

    /// <summary>
    /// Set up models for stuff top of the grid, special vizuals such as river or connection side walks for cars and the likes.
    /// </summary>
    public static class SpecialVisuals
    {
        private static GenericGraphicsLayout _layout;
        /// <summary>
        /// -100 keeps the first crossing row from being taken as a continuation of an earlier one.
        /// </summary>
        private static int lastYPosition = -100;

        public static void Initialize(GenericGraphicsLayout layout)
        {
            _layout = layout;
        }

        public static void SpawnCrossingStreet(Point position, ISectionPlacement sectionPlacement, int length = 1)
        {
            // For a crossing at Y 7 of length 2, row 7 tests lastYPosition against 6, while row 8
            // finds 7, set by the previous iteration, and so gets stripes.
            for (int i = 0; i < length; i++)
            {
                //Special ground filler
                bool hasLeftCrossingStreet = lastYPosition == position.Y + i - 1;

                //Clean up crossing stipes
                for (int j = Section.SurroundingWidth.min; j <= Section.SurroundingWidth.max; j++)
                {
                    Point pos = new Point(j, position.Y + i);
                    //clean up crossing streets
                    if (j % 2 == 0 && hasLeftCrossingStreet)
                    {
                        // Stripes go on even columns of the surrounding width only, and only when
                        // the row before was also a crossing.
                        sectionPlacement.AddGraphicsElement(
                            pos,
                            ScriptableSingleton<StreetGraphicsManager>.Instance.HorizontalStripesMesh, Direction.D270); //D270 == -y
                    }
                }

                //Cross walk tiles
                sectionPlacement.AddGraphicsElement(
                    new Point(Section.SurroundingWidth.min, i + position.Y),
                    ScriptableSingleton<StreetGraphicsManager>.Instance.CarTrailsMesh.GetMesh(20), Direction.D180);

                // Each row is marked in the section, remembered for the next crossing, and
                // registered as a global horizontal lane.
                sectionPlacement.MarkHorizontalStreetPosition(position.Y + i);
                lastYPosition = position.Y + i;
                SectionMapGenerator.RegisterHorizontalLane(position.Y + i + sectionPlacement.SectionStartPosition, true);
            }

            // A single filler strip covers all crossing rows at once, using the biome's street
            // mesh.
            PlaceLevelFillingTile(position.Y + sectionPlacement.SectionStartPosition, sectionPlacement.CurrentCurve, length, sectionPlacement.CurrentCurve.Biome.StreetMesh);
        }

        public static void SpawnRiver(Point position, ISectionPlacement sectionPlacement, int riverLength)
        {
            for (int i = 0; i < riverLength; i++)
            {
                // River rows are registered as horizontal lanes like crossing streets but get no
                // per-row elements; water is one filler strip.
                SectionMapGenerator.RegisterHorizontalLane(position.Y + i + sectionPlacement.SectionStartPosition, true);
            }

            PlaceLevelFillingTile(
                position.Y + sectionPlacement.SectionStartPosition,
                sectionPlacement.CurrentCurve, riverLength, ScriptableSingleton<GenericGraphicsSetup>.Instance.WaterMesh);

            // Wharfs sit just outside the water: a river at Y 10 of length 3 gets one at row 9
            // facing D180 and one at row 13 facing D0.
            SpawnWharf(position.Y - 1, Direction.D180, sectionPlacement);
            SpawnWharf(position.Y + riverLength, Direction.D0, sectionPlacement);
        }

        private static void SpawnWharf(int position, Direction direction, ISectionPlacement sectionPlacement)
        {
            int x;
            // The wharf facing D180 goes at the minimum surrounding column, and any other
            // direction goes at the maximum.
            if (direction == Direction.D180)
                x = Section.SurroundingWidth.min;
            else x = Section.SurroundingWidth.max;

            sectionPlacement.AddGraphicsElement(
                new Point(x, position),
                ScriptableSingleton<GenericGraphicsSetup>.Instance.WharfMesh.GetMesh(22), direction);
        }

        /// <summary>
        /// Used for creating filler tiles in extra added pathways
        /// </summary>
        public static void PlaceLevelFillingTile(int logicalPosition, Curve curve, int length, Mesh meshToUse)
        {
            // The strip is 26 tiles wide, starting 10 tiles left of the curve's edge.
            PlaceStreetTile(logicalPosition, curve, 26, -10.0f, length, meshToUse);
        }

        public static void PlaceSideGround(int logicalPosition, Curve curve, int length, bool rightSide, Mesh meshToUse = null)
        {
            if (meshToUse == null)
            {
                meshToUse = curve.Biome.DefaultGroundMesh;
            }

            // The right strip starts at -10 and the left one at the curve's width, each 10 tiles
            // wide, so they cover the two sides beyond the curve.
            if (rightSide)
            {
                PlaceStreetTile(logicalPosition, curve, 10, -10, length, meshToUse);
            }
            else
            {
                PlaceStreetTile(logicalPosition, curve, 10, curve.Width, length, meshToUse);
            }
        }

        public static void PlaceStreetTile(int logicalPosition, Curve curve, int width, float horizontalPosition, int length, Mesh meshToUse)
        {
            // The left-edge position becomes the strip's centre relative to the curve: curve width
            // 8, strip width 10, start -10 gives -10 - 3 + 4.5 = -8.5.
            horizontalPosition -= (curve.Width * 0.5f) - 1;
            horizontalPosition += ((width - 1) * 0.5f);

            Point localPosition = new Point(curve.GetWorldPosition(logicalPosition));
            //to set in an actual mesh we need to know which direction it should point at and we need to place it properly
            //do this by creating a custom mesh, use rotation and offset.
            if (curve.IsRightDirection)
            {
                // Length runs along x, offset so the first tile is centred at the row: length 4
                // gives 1.5, covering rows 0 to 3.
                Vector3 offset = new Vector3(((length * 0.5f) - 0.5f), 0, horizontalPosition);
                Vector3 scale = new Vector3(length, 1.0f, width);
                _layout.AddMesh(localPosition, curve, meshToUse, Point.One, scale, offset, 0);
            }
            else
            {
                // For the other direction the axes swap, and the horizontal centre is moved one
                // further tile.
                horizontalPosition -= 1;
                Vector3 offset = new Vector3(horizontalPosition, 0, ((length * 0.5f) - 0.5f));
                Vector3 scale = new Vector3(width, 1.0f, length);
                _layout.AddMesh(localPosition, curve, meshToUse, Point.One, scale, offset, 0);
            }
        }
    }
}
