/*
 * Defines the opening section of a level. Its length blends two configured values by difficulty,
 * and it places either biome start graphics or a filler tile. It also adds a walkable row just
 * before its start. On the first call, GetFreePlayerPath builds and caches a path that starts at x
 * = 0 and moves forward one row at a time, randomly stepping sideways within the sidewalk bounds.
 * Blockers are its only gameplay module.
 */
using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual.GraphicsSections;
using _WildCity.Procedual.Sections.Gameplay;
using AdvancedInspector;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class StartSection : Section
    {
        [SerializeField]
        [RangeValue(2, 20)]
        private int _lengthEasy = 2;
        [SerializeField]
        [RangeValue(2, 20)]
        private int _lengthHard = 2;

        [SerializeField]
        private Point _prefabPosition = new Point(0, 3);

        [SerializeField]
        private GMBlockers _blockers;
        /// <summary>
        /// Set when the path is first built, so later calls return the cached path.
        /// </summary>
        private bool _playerPathInit;

        private bool _isBeforeTutorialSection = false;

        #region Implements Section

        public override int Length
        {
            get
            {
                // Recomputed on every read from the current difficulty and rounded to whole rows.
                return Mathf.RoundToInt(DifficultyManager.GetValue(_lengthEasy, _lengthHard));
            }
        }

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_blockers);
        }

        public override List<Point> GetFreePlayerPath()
        {
            if (!_playerPathInit)
            {
                _playerPathInit = true;
                _freePlayerPath = new List<Point>();
                int playerSidewalkMaxX = StreetWidth / 2;
                int y = 0;
                Point currentPoint = new Point(0, y);
                // The do-while adds row 0 even when Length is 1 or less.
                do
                {
                    _freePlayerPath.Add(new Point(currentPoint.X, y));
                    if (!StraightPlayerPath)
                    {
                        // Integer Random.Range excludes its upper bound, so offsetX is -1, 0 or 1.
                        // At the left edge (-half) it cannot be -1, and at the right edge (half -
                        // 1) it cannot be +1, so with StreetWidth 8 x stays within -4..3.
                        int offsetX = UnityEngine.Random.Range(currentPoint.X == -playerSidewalkMaxX ? 0 : -1, currentPoint.X == playerSidewalkMaxX - 1 ? 1 : 2);
                        if (offsetX != 0)
                        {
                            // A sideways step is taken only with a PlayerPathCurvinessPercent
                            // chance. The shifted point goes on the same row, so a step leaves two
                            // points at that y.
                            if (UnityEngine.Random.Range(0, 100) < DifficultyManager.PlayerPathCurvinessPercent)
                            {
                                _freePlayerPath.Add(new Point(currentPoint.X + offsetX, y));
                                currentPoint.X += offsetX;
                            }
                        }
                    }
                } while (++y < Length);
            }
            return _freePlayerPath;
        }

        public void MarkBeforeTutorial()
        {
            _isBeforeTutorialSection = true;
        }

        #endregion

        #region Implements VisualSection

        protected override void CreateSpecialVisuals()
        {
            var sBeh = CurrentCurve.Biome.StartSection;
            if (sBeh != null)
            {
                EnviormentGraphicsPlacer.PlaceGraphics(sBeh.GraphicsSection, LogicalStartPosition, CurrentCurve, true, _genericGraphicsLayout);
                // Registers horizontal lanes from 10 rows before the logical start through the end
                // of the start graphics.
                for (int y = -10; y < sBeh.GraphicsSection.Length; ++y)
                {
                    SectionMapGenerator.RegisterHorizontalLane(y + LogicalStartPosition, false);
                }
            }
            else
            {
                const int length = 15;
                // Without a biome start behavior, places a filler tile positioned 15 rows before
                // LogicalStartPosition.
                SpecialVisuals.PlaceLevelFillingTile(-length + LogicalStartPosition, CurrentCurve, 15, CurrentCurve.Biome.DefaultGroundMesh);
            }
        }

        internal protected override void OnCreateSection()
        {
        }
        #endregion

        #region Implements Section

        protected override void FillGameplayLayout()
        {
            base.FillGameplayLayout();

            for (int x = -_streetWidth / 2; x < _streetWidth / 2; ++x)
            {
                // Adds a walkable row one tile before LogicalStartPosition across x =
                // -half..half-1; with _streetWidth 8 that is x = -4..3.
                AddGameplayElement(new Point(x, -1 + LogicalStartPosition), new MapElementWalkable(), true, true);
            }
        }
        #endregion
    }
}
