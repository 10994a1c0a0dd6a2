/*
 * Spacer sections that run through a curve, with a debug spacer of fixed length below.
 * CurveSpaceSection's length is its width, 2 unless SetWidth changes it. Creating the section sets
 * a continuous map flag recording that the last section was a curve. Filling adds a direction
 * arrow on curves at least 6 wide and places the biome's curve graphics at the section start.
 */
using _WildCity.Map;
using _WildCity.Procedual;
using _WildCity.Procedual.GameplayModules;
using _WildCity.Procedual.GraphicsSections;
using UnityEngine;
using Point = _WildCity.Map.Point;

namespace _WildCity.Procedual.Sections
{
    public class CurveSpaceSection : Section
    {
        /// <summary>
        /// Serves as Length, so the section covers as many rows as the curve is wide.
        /// </summary>
        private int _width = 2;
        [SerializeField] private Mesh _arrowMeshLeft;
        [SerializeField] private Mesh _arrowMeshRight;



        public override int Length
        {
            get { return _width; }
        }

        protected override internal void OnCreateSection()
        {
            // Shared through SectionMap.ContinuousParameters, so sections created later can see
            // that a curve came just before.
            SectionMap.ContinuousParameters.LastSectionWasCurve = true;
        }

        public override void Fill(GameplayLayout gameplayLayout, GenericGraphicsLayout genericGraphicsLayout)
        {
            base.Fill(gameplayLayout, genericGraphicsLayout);

            // Arrows appear only from width 6 upward. Width 6 itself gets no offset, and wider
            // curves shift the arrow one unit right or forward, depending on the curve direction.
            if (CurrentCurve.Width >= 6)
            {
                Vector3 extraOffset = Vector3.zero;
                if (CurrentCurve.Width > 6)
                {
                    extraOffset = CurrentCurve.IsRightDirection ? Vector3.right : Vector3.forward;
                }

                // Left sections use the left mesh at (-1, 2) rotated 90 degrees; every other
                // direction uses the right mesh at (0, 3) rotated 270.
                if (SectionDirection == SectionDirection.Left)
                {
                    AddGraphicsElement(new Point(-1, 2), _arrowMeshLeft, Direction.D90, false, extraOffset);
                }
                else
                {
                    AddGraphicsElement(new Point(0, 3), _arrowMeshRight, Direction.D270, false, extraOffset);
                }
            }

            var curveGraphic = CurrentCurve.Biome.CurveGraphicsSection;
            // Biomes without a curve graphics section skip this placement.
            if (curveGraphic)
            {
                EnviormentGraphicsPlacer.PlaceGraphics(curveGraphic.GraphicsSection, LogicalStartPosition, CurrentCurve, true, genericGraphicsLayout, false);
            }
        }

        public void SetWidth(int width)
        {
            _width = width;
        }
    }

    /// <summary>
    /// Empty section with a constant length of 30 and no creation logic.
    /// </summary>
    public class DebugSpaceSection : Section
    {
        public override int Length
        {
            get { return 30; }
        }

        protected override internal void OnCreateSection()
        {
        }
    }
}
