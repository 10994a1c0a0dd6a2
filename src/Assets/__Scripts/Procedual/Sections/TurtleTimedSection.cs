/*
 * Defines a water section of timed turtles that draws a river and reports no street tiles. Every
 * cell across the street, plus one column on each side, is filled with water that also acts as a
 * collision object.
 */
using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual.GraphicsSections;
using _WildCity.Procedual.Sections.Gameplay;
using ProceduralToolkit;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class TurtleTimedSection : WaterSectionBase
    {
        [SerializeField]
        private GMTurtlesTimed _timedTurtles;

        #region Implements Section

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_timedTurtles);
        }

        #endregion

        #region Implements VisualSection

        protected override void CreateSpecialVisuals()
        {
            SpecialVisuals.SpawnRiver(Point.Zero, this, Length);
        }

        public override List<StreetTileInformation> GetStreetTiles()
        {
            return new List<StreetTileInformation>(0);
        }
        #endregion

        #region Implements Section

        protected override void FillGameplayLayout()
        {
            // Half of the street width, used as the bound for the column loop below.
            int playerWidth = StreetWidth / 2;
            for (int y = 0; y < Length; ++y)
            {
                // With a StreetWidth of 8, playerWidth is 4 and x runs from -5 to 4, ten columns
                // that are all water. There are no walkable edge columns here, unlike in the
                // moving-platform section.
                for (int x = -playerWidth - 1; x < playerWidth + 1; ++x)
                {
                    Point gameplayPoint = new Point(x, y);
                    MapElementWater water = new MapElementWater();
                    AddGameplayElement(gameplayPoint, water, true, true);
                    AddCollisionObject(gameplayPoint, water);
                }
            }
        }
        #endregion
    }
}
