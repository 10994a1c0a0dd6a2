using System;

namespace _WildCity.Procedual
{
    /// <summary>
    /// What the level around a section must look like for the section to be chosen (see Section.IsCompatible).
    /// </summary>
    [Serializable]
    public struct SectionRequirements
    {
        public bool IsHorizontal;
        public int MinDistanceToCurve;
        public int MinDistanceToRiver;
        public int MinDistanceToVerticalSection;
        public bool AfterCurveSection;
        public int MinStreetWidth;
        public bool PlayerPathNotSidewalk;
    }
}
