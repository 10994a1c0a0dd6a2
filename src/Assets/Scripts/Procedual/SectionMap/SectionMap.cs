/*
 * Holds the ordered sections of one generated level and the rows registered as horizontal lanes.
 * Each constructor replaces the static ContinuousParameters, taking the street width from the
 * biome at logical position 0, so a new SectionMap discards the previous placement state.
 * AddSection links each section to the one before it. Fill runs every section's fill under its own
 * random seed and then places street graphics. The lookups search the list by logical position or
 * by order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _WildCity.Map;
using UnityEngine;
using Point = _WildCity.Map.Point;

namespace _WildCity.Procedual
{
    public class SectionMap
    {
        /// <summary>
        /// Static and shared: sections and the generator read and advance it while the map is
        /// built, and every constructor replaces it.
        /// </summary>
        public static ContinuousParameters ContinuousParameters;

        public List<int> HorizontalBlocked;
        public List<int> HorizontalStreetLanes;
        public List<Section> Sections = new List<Section>();

        public SectionMap(ProcedualLevelParameters levelParameters)
        {
            ContinuousParameters = new ContinuousParameters(levelParameters)
            {
                StreetWidth = THUtils.ScriptableSingleton<BiomeGenerator>.Instance.CurrentBiomeMap.GetForPosition(0).DefaultLevelWidth,
                EmptyLevel = levelParameters.EmptyLevel,
                ManyCurves = levelParameters.ManyCurves,
                Direction = levelParameters.StartDirection
            };

            HorizontalBlocked = new List<int>();
            HorizontalStreetLanes = new List<int>();
        }

        /// <summary>
        /// Debug constructor. It also initializes SectionAtlas from the given atlas, and it leaves
        /// HorizontalBlocked and HorizontalStreetLanes null.
        /// </summary>
        public SectionMap(ProcedualLevelParameters levelParameters, List<Section> debugSectionAtlas)
        {

            ContinuousParameters = new ContinuousParameters(levelParameters)
            {
                StreetWidth = THUtils.ScriptableSingleton<BiomeGenerator>.Instance.CurrentBiomeMap.GetForPosition(0).DefaultLevelWidth,
                EmptyLevel = levelParameters.EmptyLevel,
                ManyCurves = levelParameters.ManyCurves,
                Direction = levelParameters.StartDirection
            };

            SectionAtlas.Initialize(debugSectionAtlas, null, false);
        }

        public string GetDataAsString()
        {
            string res = "Sections: \n";
            foreach (var section in Sections)
            {
                res += $"Section Type: {section} , start position: {section.StartPosition} , length: {section.Length} \n";
            }
            return res;
        }

        public void Fill(GameplayLayout gameplayLayout, GenericGraphicsLayout genericGraphicsLayout, int seed)
        {
            foreach (var section in Sections)
            {
                // The seed is the level seed plus the section's logical start, so each section's
                // random choices repeat for the same seed whatever other sections draw, e.g. seed
                // 100 and start 12 give 112.
                UnityEngine.Random.seed = seed + section.LogicalStartPosition;
                section.Fill(gameplayLayout, genericGraphicsLayout);
            }

            // Street graphics are placed only after every section has filled the layouts.
            THUtils.ScriptableSingleton<StreetGraphicsManager>.Instance.PlaceGraphics(genericGraphicsLayout, this);
        }

        public void AddSection(Section section)
        {
            Section prev = null;
            if (Sections.Count > 0)
            {
                prev = Sections[Sections.Count - 1];
            }

            Sections.Add(section);
            // The first section added receives null as its predecessor.
            section.InitializeSection(prev);
        }

        public Section GetSectionForLogicalPosition(int logicalPosition)
        {
            for (int i = 0; i < Sections.Count; i++)
            {
                var section = Sections[i];
                // Half-open range: a section starting at 10 with length 4 covers 10 through 13,
                // and zero-length sections never match.
                if (
                    logicalPosition >= section.LogicalStartPosition &&
                    logicalPosition < section.LogicalStartPosition + section.Length)
                {
                    return section;
                }
            }
            return null;
        }

        public Section GetNextSection(Section section)
        {
            // For a section not in the list, IndexOf gives -1, so the first section is returned.
            // For the last section the result is null.
            int index = Sections.IndexOf(section);

            if (index + 1 >= Sections.Count)
            {
                return null;
            }

            return Sections[index + 1];
        }
    }
}
