/*
 * Defines a random-length section with horizontal car traffic. After the base fill, Fill adds
 * walkable sidewalk tiles on both sides of the street for every row. These extra tiles let the
 * player move sideways past each street edge by a configurable number of columns.
 */
using System.Collections.Generic;
using _WildCity.Procedual.Sections.Gameplay;
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class HorizontalCarSection : RandomLengthSection
    {
        [SerializeField]
        protected GMCarsHorizontal _cars;
        /// <summary>
        /// Number of walkable columns added beyond each street edge.
        /// </summary>
        [SerializeField]
        private int _additionalSideMovementTiles = 2;

        #region Implements Section

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_cars);
        }

        public override void Fill(GameplayLayout gameplayLayout, GenericGraphicsLayout genericGraphicsLayout)
        {
            base.Fill(gameplayLayout, genericGraphicsLayout);

            // With StreetWidth 8 and 2 extra tiles this gives 6, so the left loop covers x =
            // -6..-5 and the right loop covers x = 4..5.
            int playerSideMovementMaxX = StreetWidth / 2 + _additionalSideMovementTiles;
            for (int y = 0; y < Length; y++)
            {
                for (int x = -playerSideMovementMaxX; x < -StreetWidth / 2; x++)
                {
                    Point gameplayPoint = new Point(x, y);

                    MapElementWalkable playerSidewalk = new MapElementWalkable();
                    AddGameplayElement(gameplayPoint, playerSidewalk, true, true);
                }
                for (int x = StreetWidth/2; x < playerSideMovementMaxX; x++)
                {
                    Point gameplayPoint = new Point(x, y);

                    MapElementWalkable playerSidewalk = new MapElementWalkable();
                    AddGameplayElement(gameplayPoint, playerSidewalk, true, true);
                }
            }
        }

        #endregion
    }
}
