/*
 * A random-length section, width 8, that reports every column as sidewalk. Its only gameplay
 * module is a private blocker subclass. OnCreateSection sets the blocker count range from
 * difficulty-blended percentages of the street width. The range is zero when the next logical
 * position has a different biome. It then registers a horizontal lane at the section start. Fill
 * runs the base fill and then places the graphics section twice, once with the side flag true and
 * once with it false and an extra true.
 */
using System.Collections.Generic;
using System.Linq;
using _WildCity.Map;
using _WildCity.Procedual.GraphicsSections;
using _WildCity.Procedual.Sections.Gameplay;
using AdvancedInspector;
using ProceduralToolkit;
using THUtils;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class WaterBlockerFillSection : RandomLengthSection
    {
        /// <summary>
        /// Blocker count as a percent of StreetWidth, min and max, at easy difficulty. The matching
        /// hard range goes with it to DifficultyManager.GetValue.
        /// </summary>
        [SerializeField]
        [RangeValue(0, 100)]
        private RangeFloat _easyAmountPercentOfStreetWidth = new RangeFloat(0, 10);
        [SerializeField]
        [RangeValue(0, 100)]
        private RangeFloat _hardAmountPercentOfStreetWidth = new RangeFloat(0, 10);

        [SerializeField]
        private BlockerPrefab _customBlockerPrefab;

        [SerializeField]
        private GraphicsSectionBehaviour _graphicsSection;

        /// <summary>
        /// Created anew in every OnCreateSection, so GetUsedModules reflects only the latest
        /// creation.
        /// </summary>
        private GMWaterFillSectionBlockers _blockers;

        /// <summary>
        /// Reset to 8 in InitializeSection before the base initialization runs. CustomStreetWidth
        /// returns it.
        /// </summary>
        private int _width = 8;

        #region Implements Section

        public override void InitializeSection(Section prev)
        {
            _width = 8;
            base.InitializeSection(prev);
        }

        internal protected override void OnCreateSection()
        {
            base.OnCreateSection();

           _blockers = new GMWaterFillSectionBlockers();

            // Looks one logical position ahead. If that biome differs from this curve's biome, the
            // blocker range becomes 0 to 0 and no blockers are placed.
            bool sectionNextToBiomeChange = ScriptableSingleton<BiomeGenerator>.Instance.CurrentBiomeMap.GetForPosition(LogicalStartPosition + 1) != CurrentCurve.Biome;
            if (sectionNextToBiomeChange)
            {
                _blockers.OverrideAmount(new RangeInt(0, 0));
            } else
            {
                // Each bound is GetValue(easy, hard) / 100 × StreetWidth, rounded. Example: if
                // GetValue returns 10 for the max with a StreetWidth of 8, then 10 / 100 × 8 =
                // 0.8, which rounds to 1.
                _blockers.OverrideAmount(new RangeInt(
                    Mathf.RoundToInt(DifficultyManager.GetValue(_easyAmountPercentOfStreetWidth.min, _hardAmountPercentOfStreetWidth.min) / 100f * StreetWidth),
                    Mathf.RoundToInt(DifficultyManager.GetValue(_easyAmountPercentOfStreetWidth.max, _hardAmountPercentOfStreetWidth.max) / 100f * StreetWidth)
                    ));
            }

            _blockers.SetCustomBlockerPrefab(_customBlockerPrefab);

            SectionMapGenerator.RegisterHorizontalLane(LogicalStartPosition, true);
        }

        public override void Fill(GameplayLayout gameplayLayout, GenericGraphicsLayout genericGraphicsLayout)
        {
            base.Fill(gameplayLayout, genericGraphicsLayout);
            EnviormentGraphicsPlacer.PlaceGraphics(_graphicsSection.GraphicsSection, LogicalStartPosition, CurrentCurve, true, genericGraphicsLayout);
            EnviormentGraphicsPlacer.PlaceGraphics(_graphicsSection.GraphicsSection, LogicalStartPosition, CurrentCurve, false, genericGraphicsLayout, true);
        }

        public override bool IsLocalXPositionSidewalk(int localX)
        {
            return true;
        }

        public override int CustomStreetWidth {
            get {
                return _width;
            }
        }

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_blockers);
        }
        #endregion

        /// <summary>
        /// Blocker module that first clears the player's free path from the street layout. It then
        /// chooses blocker points only from tiles outside columns 2 and -3.
        /// </summary>
        private class GMWaterFillSectionBlockers : GMBlockers
        {
            protected override List<Point> GetBlockerPoints(ISectionPlacement sectionPlacement, int amount, out List<Point> allPossiblePoints)
            {
                List<Point> roadPositions = sectionPlacement.GetFreePlayerPath();
                // Runs before the candidate scan, which reads _streetLayout.AllTiles.
                _streetLayout.ClearFreePath(roadPositions);

                // The out list ends up holding every tile outside columns 2 and -3. The random
                // pick below draws from it.
                allPossiblePoints = new List<Point>();
                
                //delete outer carz
                for (int i = 0; i < _streetLayout.AllTiles.Count; i++)
                {
                    var tile = _streetLayout.AllTiles[i];
                    if (tile.X == 2)
                    {
                        continue;
                    }
                    if (tile.X == -3)
                    {
                        continue;
                    }
                    allPossiblePoints.Add(tile);
                }

                // The Where filter drops columns 2 and -3 again. The returned list therefore has
                // at most as many points as GetRandomAmount gave for amount.
                var randomPoints = UnityUtils.GetRandomAmount(allPossiblePoints, amount);
                return randomPoints.Where(p =>
                                      {
                                          if (p.X == 2)
                                          {
                                              return false;
                                          }
                                          if (p.X == -3)
                                          {
                                              return false;
                                          }
                                          return true;
                                      }).ToList();
            }
        }
    }
}
