/*
 * Builds a whole level from parameters in a fixed order. It seeds the random generator, builds the
 * biome map, and creates the curve map from the biome's width at position 0. It then creates empty
 * gameplay and graphics layouts, initializes the visual helpers, generates the section map and
 * fills both layouts from it. Stage timings are logged to the console, and the section map's
 * horizontal lane and blocked lists are sorted before returning.
 */
using AdvancedInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using THUtils;
using _WildCity.Map;

namespace _WildCity.Procedual
{
    public static class LevelGenerator
    {
        public static readonly RangeInt TotalLevelWidth = new RangeInt(-10, 10);

        public static void CreateLevel(ProcedualLevelParameters parameters, out SectionMap sectionMap, out GameplayLayout gameplayLayout, out GenericGraphicsLayout genericLayout, out CurveMap curveMap, List<Section> debugSections = null, List<Section> debugSectionAtlas = null, bool debugSectionsFillWithRandom = false)
        {
            // Seeding first means biome and section generation replay the same random sequence for
            // the same Seed.
            UnityEngine.Random.seed = parameters.Seed;

            TimingLogger logger = new TimingLogger("LevelGeneration");

            BiomeGenerator.Instance.BuildMap(parameters);
            // Reads the biome map built on the previous line, so BuildMap must run first.
            curveMap = new CurveMap(parameters.StartDirection, BiomeGenerator.Instance.CurrentBiomeMap.GetForPosition(0).DefaultLevelWidth);
            logger.LogTime("Create Biome Map");

            gameplayLayout = new GameplayLayout();
            genericLayout = new GenericGraphicsLayout();

            // SpecialVisuals gets the same layout object that Fill populates below.
            SpecialVisuals.Initialize(genericLayout);
            StreetGraphicsManager.Instance.Initialize();

            // The debug lists are passed on whenever either one is non-empty. Only when both are
            // null or empty is the map created with nulls and no random fill.
            if (debugSections == null || debugSections.Count == 0)
            {
                if (debugSectionAtlas == null || debugSectionAtlas.Count == 0)
                {
                    sectionMap = SectionMapGenerator.Create(parameters, null, null, false);
                }
                else
                {
                    sectionMap = SectionMapGenerator.Create(parameters, debugSections, debugSectionAtlas, debugSectionsFillWithRandom);
                }
            }
            else
            {
                sectionMap = SectionMapGenerator.Create(parameters, debugSections, debugSectionAtlas, debugSectionsFillWithRandom);
            }

            logger.LogTime("Created Section Map");

            sectionMap.Fill(gameplayLayout, genericLayout, parameters.Seed);
            logger.LogTime("FilledGameplayMap");

            logger.LogToConsole();
            // Sorted after Fill, so the caller receives these lists in order.
            sectionMap.HorizontalStreetLanes.Sort();
            sectionMap.HorizontalBlocked.Sort();
        }
    }
}
