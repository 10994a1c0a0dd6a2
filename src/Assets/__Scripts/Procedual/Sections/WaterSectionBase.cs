/*
 * Base for code-only water sections. On creation it records the row just past its end as the last
 * river position. It uses a fixed custom street width of 8 and requires a water blocker fill
 * section both before and after itself.
 */
using System;
using _WildCity.Map;
using _WildCity.Procedual.GraphicsSections;
using ProceduralToolkit;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    [CodeOnly]
    public class WaterSectionBase : RandomLengthSection
    {
        internal protected override void OnCreateSection()
        {
            base.OnCreateSection();
            // For example, a start of 40 and a length of 6 store 46.
            SectionMap.ContinuousParameters.LastRiverPosition = LogicalStartPosition + Length;
        }

        public override int CustomStreetWidth
        {
            get
            {
                return 8;
            }
        }

        public override Type RequiredSectionBeforeType
        {
            get
            {
                return typeof(WaterBlockerFillSection);
            }
        }

        public override Type RequiredSectionAfterType
        {
            get
            {
                return typeof(WaterBlockerFillSection);
            }
        }
    }
}
