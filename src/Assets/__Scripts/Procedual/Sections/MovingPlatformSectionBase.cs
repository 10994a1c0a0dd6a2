/*
 * Builds a water section with moving platforms whose water band is wider than the street by a
 * configurable margin on each side. It draws a river and reports no street tiles. It fills every
 * row with water, flanked by one walkable edge column on each side that kills the player by
 * drowning.
 */
using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual.GraphicsSections;
using _WildCity.Procedual.Sections.Gameplay;
using ProceduralToolkit;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class MovingPlatformSectionBase : WaterSectionBase
    {
        [SerializeField]
        private GMMovingPlatforms _movingPlatforms;

        /// <summary>
        /// Number of extra water columns added on each side of the street.
        /// </summary>
        [SerializeField]
        protected int _additionalWaterWidth = 2;
        
        #region Implements VisualSection

        public override int CustomStreetWidth
        {
            get
            {
                // With _streetWidth 8 and the default margin of 2, the width is 12.
                return _streetWidth + _additionalWaterWidth * 2;
            }
        }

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

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_movingPlatforms);
        }

        protected override void FillGameplayLayout()
        {
            int customWidth = CustomStreetWidth;
            int customWidthHalf = customWidth / 2;
            for (int y = 0; y < Length; y++)
            {
                // The loop runs one column past the half width on each side. With width 12 it
                // covers x = -7..6, where -7 and 6 are edge columns and -6..5 are the twelve water
                // columns.
                for (int x = -customWidthHalf - 1; x < customWidthHalf + 1; x++)
                {
                    Point gameplayPoint = new Point(x, y);
                    if (x == -customWidthHalf - 1 || x == customWidthHalf )
                    {
                        // Edge tiles are walkable but carry a collision that kills with the
                        // water-out-of-map reason and a drowning animation, so stepping sideways
                        // out of the band ends the run.
                        AddGameplayElement(gameplayPoint, new MapElementWalkable(), true, true);
                        //water out of map collision
                        var collision = new PlayerKillCollisionObject(KillReason.WaterOutOfMap);
                        collision.DeathAnim = DeathAnims.Drowning;
                        AddCollisionObject(gameplayPoint, collision);
                        continue;
                    }

                    MapElementWater water = new MapElementWater();

                    AddGameplayElement(gameplayPoint, water, true, true);
                    // The same water element is also registered as the collision object for its
                    // point.
                    AddCollisionObject(gameplayPoint, water);
                }
            }
        }
        #endregion
    }
}
