/*
 * Three-row section that closes a level. It places the biome's level-end graphics when there are
 * any, registers its rows and ten more as horizontal lanes, and calls PlaceLevelFillingTile on the
 * row after the section with 25 and the biome's default ground mesh.
 */
using _WildCity.Map;
using _WildCity.Procedual;
using _WildCity.Procedual.GraphicsSections;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class EndSection : Section
    {
        public override int Length
        {
            get { return 3; }
        }

        protected override void CreateSpecialVisuals()
        {
            GraphicsSectionBehaviour end = CurrentCurve.Biome.LevelendSection;

            if (end != null)
            {
                EnviormentGraphicsPlacer.PlaceGraphics(end.GraphicsSection, SectionStartPosition, CurrentCurve, true,_genericGraphicsLayout, false);
            }

            // Rows with i >= 3, past the section's own, pass dontSpawnStreet true, so only those
            // ten rows also enter HorizontalStreetLanes.
            for (int i = 0; i < Length + 10; i++)
            {
                SectionMapGenerator.RegisterHorizontalLane(LogicalStartPosition + i, (i >= Length));
            }

            SpecialVisuals.PlaceLevelFillingTile(LogicalStartPosition + Length, CurrentCurve, 25, CurrentCurve.Biome.DefaultGroundMesh);
        }

        protected override internal void OnCreateSection()
        {
        }
    }
}
