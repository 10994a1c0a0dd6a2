/*
 * Two base section types whose length is rolled when the section is created and then reported
 * through Length. One draws from a single range and records where the section ends; the other
 * draws between easy and hard ranges according to difficulty.
 */
using AdvancedInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace _WildCity.Procedual
{
    [CodeOnly]
    public abstract class AfterCurveSection : Section
    {
        private int _length;

        [SerializeField, RangeValue(1, 50)]
        protected RangeInt LengthRange = new RangeInt(1, 5);

        public override int Length => _length;

        protected internal override void OnCreateSection()
        {
            _length = THUtils.UnityUtils.RandomBetween(LengthRange, true);
            // Records the end position, for example start 20 and length 3 give 23. _length must
            // already be rolled, which the previous line does.
            SectionMap.ContinuousParameters.LastVerticalSectionPosition = LogicalStartPosition + Length;
        }
    }

    [CodeOnly]
    public abstract class RandomLengthSection : Section
    {
        protected int _length;

        /// <summary>
        /// FormerlySerializedAs loads data saved under the name LengthRange into this field.
        /// </summary>
        [SerializeField, RangeValue(1, 50), FormerlySerializedAs("LengthRange")]
        protected RangeInt LengthEasy = new RangeInt(1, 5);

        [SerializeField, RangeValue(1, 50)]
        protected RangeInt LengthHard = new RangeInt(1, 5);

        public override int Length => _length;

        /// <summary>
        /// Reports the difficulty-chosen range. OnCreateSection rolls the actual length separately
        /// from the same two ranges.
        /// </summary>
        protected override RangeInt LengthRange => DifficultyManager.GetRange(LengthEasy, LengthHard);

        protected internal override void OnCreateSection()
        {
            _length = DifficultyManager.GetRandom(LengthEasy, LengthHard);
        }
    }
}
