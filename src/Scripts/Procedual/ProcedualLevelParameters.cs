/*
 * Holds the settings that drive level generation. An override object's Apply copies each non-null
 * value onto an existing parameter set and leaves the other settings as they were.
 */
using AdvancedInspector;
using System;

namespace _WildCity.Procedual
{
    [Serializable]
    public class ProcedualLevelParameters
    {
        /// <summary>
        /// LevelGenerator passes this to Unity's random generator, so the same seed replays the
        /// same random sequence.
        /// </summary>
        public int Seed;
        public bool EmptyLevel;

        public SectionDirection StartDirection;

        public int LevelNumber;

        [Group("Curve Settings")]
        public bool ManyCurves;

        [Group("Curve Settings")]
        public bool LevelHasCurves = true;
    }

    public class ProcedualLevelParametersOverride
    {
        /// <summary>
        /// Null means keep the current value; false or zero still counts as an override.
        /// </summary>
        public int? Seed;
        public int? StartWidth;
        public bool? EmptyLevel;
        public SectionDirection? StartDirection;
        public bool? ManyCurves;
        public bool? LevelHasCurves;
        public int? LevelNumber;

        /// <summary>
        /// Changes the passed parameters in place; with every field null it changes nothing.
        /// </summary>
        public void Apply(ProcedualLevelParameters parameters)
        {
            if (Seed != null)
            {
                parameters.Seed = Seed.Value;
            }

            if (EmptyLevel != null)
            {
                parameters.EmptyLevel = EmptyLevel.Value;
            }

            if (StartDirection != null)
            {
                parameters.StartDirection = StartDirection.Value;
            }

            if (ManyCurves != null)
            {
                parameters.ManyCurves = ManyCurves.Value;
            }

            if (LevelHasCurves != null)
            {
                parameters.LevelHasCurves = LevelHasCurves.Value;
            }

            if (LevelNumber != null)
            {
                parameters.LevelNumber = LevelNumber.Value;
            }
        }
    }
}
