/*
 * Builds the SectionMap for one level by drawing sections from SectionAtlas and appending them
 * until the logical position nears the level length. Create is the entry point. It stores the map
 * in static fields so that sections can call RegisterHorizontalLane and SpawnNext while they are
 * being added. Sections queued through SpawnNext are flushed into the map by SpawnQueuedSections
 * after each step. Each loop pass reseeds Random from the level seed and position, then adds
 * optional blocker fills, required neighbour sections, the drawn section, a curve or chill
 * section, and a biome transition when the biome changes.
 */
using System.Collections.Generic;
using System.Linq;
using _WildCity.Procedual.Sections;

namespace _WildCity.Procedual
{
    using Object = UnityEngine.Object;
    using Random = UnityEngine.Random;

    public static class SectionMapGenerator
    {
        /// <summary>
        /// Sections queued by SpawnNext while others are being created, emptied in FIFO order by
        /// SpawnQueuedSections.
        /// </summary>
        private static Queue<Section> _sectionsToSpawn;
        /// <summary>
        /// True when explicit debug sections were given, which turns off the repeated-type reroll
        /// in GetNextSection.
        /// </summary>
        private static bool _isDebug;
        /// <summary>
        /// Target of RegisterHorizontalLane; set at the start of Create, so that method needs
        /// Create to have run first.
        /// </summary>
        private static SectionMap _sectionMap;
        internal static SectionMap Create(
            ProcedualLevelParameters parameters,
            List<Section> debugSections = null,
            List<Section> debugSectionAtlas = null,
            bool debugSectionsFillWithRandom = false)
        {
            var sectionmap = new SectionMap(parameters);
            _sectionMap = sectionmap;
            SectionAtlas.Initialize(debugSectionAtlas, debugSections, debugSectionsFillWithRandom);
            _isDebug = (debugSections != null) && (debugSections.Count > 0);

            CurveManager.Initialize(parameters);
            ChillSectionManager.Initialize(); //should be after curvemanger

            _sectionsToSpawn = new Queue<Section>();

            var startSection = Object.Instantiate(SectionAtlas.GetCodeSectionByType<StartSection>());
            var powerupTutorialSection = THUtils.Singleton<TutorialManager>.Instance.GetPowerupTutorialSectionAndActivate(startSection.Length);
            var sectionParams = SectionMap.ContinuousParameters;

            // With a powerup tutorial outside level 0, the logical position moves back by the
            // start section's length, e.g. length 5 turns p into p - 5. The world position is then
            // recomputed on the first curve.
            if (powerupTutorialSection != null && parameters.LevelNumber > 0)
            {
                sectionParams.LogicalPosition -= startSection.Length;
                sectionParams.WorldPosition = (Map.Point)CurveMap.Instance.Curves[0].GetWorldPosition(sectionParams.LogicalPosition);
            }

            sectionmap.AddSection(startSection);
            if (powerupTutorialSection != null)
            {
                sectionmap.AddSection(powerupTutorialSection);
                // The tutorial section is always followed by an empty BlockerFillSection.
                var blockerSection = Object.Instantiate(SectionAtlas.GetCodeSectionByType<Sections.BlockerFillSection>());
                blockerSection.SetEmpty();
                sectionmap.AddSection(blockerSection);
            }

            // The loop stops at LevelLength - 3, e.g. a length of 100 ends it once the logical
            // position reaches 97.
            int endMargin = DifficultyManager.LevelLength - 3;
            while (sectionParams.LogicalPosition < endMargin)
            {
                sectionParams.LevelLengthLeft = DifficultyManager.LevelLength - sectionParams.LogicalPosition - 3;
                // Reseeding from the position makes the picks repeat for the same level seed.
                Random.seed = parameters.Seed + sectionParams.LogicalPosition;

                var section = GetNextSection(sectionmap);
                // A null draw ends generation early; the end section is still appended.
                if (section == null)
                {
                    break;
                }

                // The order is: blocker fill before, required-before section, the section,
                // required-after section, queued sections, then blocker fill after.
                SpawnBlockerFillSection(sectionmap, section, true);

                AddRequiredSection(section.RequiredSectionBeforeType, sectionmap);

                sectionmap.AddSection(section);

                AddRequiredSection(section.RequiredSectionAfterType, sectionmap);

                SpawnQueuedSections(sectionmap);

                SpawnBlockerFillSection(sectionmap, section, false);

                // A chill section is considered only when CheckCurve returns false.
                if (!CurveManager.CheckCurve(parameters, sectionmap))
                {
                    ChillSectionManager.CheckChillSection(section);
                }

                SpawnQueuedSections(sectionmap);

                CheckSwitchBiome(sectionmap);
            }

            var endSection = Object.Instantiate(GetEndSection(parameters));
            sectionmap.AddSection(endSection);

            SpawnQueuedSections(sectionmap);

            SectionAtlas.Reset();

            return sectionmap;
        }

        /// <summary>
        /// Level number 0 ends with a ZooEscapeSection and every other level with an EndSection.
        /// The caller instantiates the returned asset.
        /// </summary>
        private static Section GetEndSection(ProcedualLevelParameters parameters)
        {
            if (parameters.LevelNumber == 0)
            {
                return SectionAtlas.GetCodeSectionByType<ZooEscapeSection>();
            }
            return SectionAtlas.GetCodeSectionByType<EndSection>();
        }

        /// <summary>
        /// Compares the biome at the current logical position with the last curve's biome. On a
        /// change it appends a BiomeTransitionSection and, if GetAfterTransitionSection returns
        /// one, its follow-up section.
        /// </summary>
        private static void CheckSwitchBiome(SectionMap map)
        {
            var biome = THUtils.ScriptableSingleton<BiomeGenerator>.Instance.CurrentBiomeMap.GetForPosition(SectionMap.ContinuousParameters.LogicalPosition);
            var lastBiome = CurveMap.Instance.GetLastCurve().Biome;

            if (biome != lastBiome)
            {
                var codeSection = SectionAtlas.GetCodeSectionByType<BiomeTransitionSection>();
                var biomeTransitionSection = Object.Instantiate(codeSection);
                biomeTransitionSection.OriginalSectionAsset = codeSection;
                // The biome is set before AddSection, so it is in place when the section is
                // initialized.
                biomeTransitionSection.SetBiome(biome);
                map.AddSection(biomeTransitionSection);

                var nextSection = biomeTransitionSection.GetAfterTransitionSection(lastBiome.BiomeType);
                if (nextSection != null)
                {
                    var nextSectionInstance = Object.Instantiate(nextSection);
                    nextSectionInstance.OriginalSectionAsset = nextSection;
                    map.AddSection(nextSectionInstance);
                }
            }
        }

        /// <summary>
        /// Adds nothing when the last section already has the required type or the atlas has no
        /// asset for it, so a required section is never stacked directly on itself.
        /// </summary>
        private static void AddRequiredSection(System.Type requiredSectionType, SectionMap map)
        {
            var lastSection = map.Sections.LastOrDefault();
            if (lastSection != null && lastSection.GetType() == requiredSectionType)
            {
                return;
            }

            var sectionAsset = SectionAtlas.GetCodeSectionByType(requiredSectionType);
            if (sectionAsset != null)
            {
                var section = Object.Instantiate(sectionAsset);
                section.OriginalSectionAsset = sectionAsset;
                map.AddSection(section);
            }
        }

        /// <summary>
        /// Adds a blocker fill on one side of section. It is skipped when a required section
        /// occupies that side, when the fill is optional and a 10% roll says no, when the last
        /// section is already a blocker fill, or when the section would end within four rows of the
        /// level end.
        /// </summary>
        private static void SpawnBlockerFillSection(SectionMap map, Section section, bool isBefore)
        {
            var requiresBlockerFill = isBefore ? section.RequiresBlockerFillBefore : section.RequiresBlockerFillAfter;
            if (isBefore && section.RequiredSectionBeforeType != null)
            {
                return;
            }

            if (!isBefore && section.RequiredSectionAfterType != null)
            {
                return;
            }

            // Optional fills are skipped on a 10% roll, so they appear about 90% of the time.
            if (!requiresBlockerFill && UnityEngine.Random.value < 0.1f)
            {
                return;
            }

            var lastSection = map.Sections.LastOrDefault();
            if (lastSection is BlockerFillSection)
            {
                return;
            }

            // E.g. LevelLength 100, position 90, section length 6: 96 >= 96, so no fill.
            if (SectionMap.ContinuousParameters.LogicalPosition + section.Length >= DifficultyManager.LevelLength - 4)
            {
                return;
            }

            var sectionAsset = SectionAtlas.GetCodeSectionByType<BlockerFillSection>();
            var blockerSection = Object.Instantiate(sectionAsset);
            blockerSection.OriginalSectionAsset = sectionAsset;

            // Setup receives 1 and the section's custom street width when it is positive,
            // otherwise the current street width.
            if (section.CustomStreetWidth > 0)
            {
                blockerSection.Setup(1, section.CustomStreetWidth);
            }
            else
            {
                blockerSection.Setup(1, SectionMap.ContinuousParameters.StreetWidth);
            }
            // Queued and flushed at once, so it lands after anything already in the queue.
            SpawnNext(blockerSection);
            SpawnQueuedSections(map);

        }

        /// <summary>
        /// Adds the row to HorizontalBlocked once. The row also goes into HorizontalStreetLanes
        /// only when dontSpawnStreet is true. Neither list ever gets a duplicate.
        /// </summary>
        public static void RegisterHorizontalLane(int logicalPosition, bool dontSpawnStreet = false)
        {
            if (!_sectionMap.HorizontalBlocked.Contains(logicalPosition))
            {
                _sectionMap.HorizontalBlocked.Add(logicalPosition);
            }

            if (!dontSpawnStreet)
            {
                return;
            }

            if (!_sectionMap.HorizontalStreetLanes.Contains(logicalPosition))
            {
                _sectionMap.HorizontalStreetLanes.Add(logicalPosition);
            }
        }

        /// <summary>
        /// Outside debug mode, draws again up to four times while the draw has the same type as the
        /// last section. After the fourth reroll a repeated type is accepted.
        /// </summary>
        private static Section GetNextSection(SectionMap map)
        {
            Section section = SectionAtlas.GetSection();

            if (section == null)
            {
                return null;
            }

            int cnt = 0;
            while (map.Sections.Count > 0 && !_isDebug && map.Sections.Last().GetType() == section.GetType())
            {
                section = SectionAtlas.GetSection();
                cnt++;
                if (cnt > 3)
                {
                    break;
                }
            }

            var sectionAsset = section;
            // Returns a fresh instance and records the atlas asset it came from in
            // OriginalSectionAsset.
            section = Object.Instantiate(section);
            section.OriginalSectionAsset = sectionAsset;
            return section;
        }

        private static void SpawnQueuedSections(SectionMap map)
        {
            while (_sectionsToSpawn.Count > 0)
            {
                Section section = _sectionsToSpawn.Dequeue();
                map.AddSection(section);
            }
        }

        public static void SpawnNext(Section section)
        {
            _sectionsToSpawn.Enqueue(section);
        }

        private static Section GetRandomSection()
        {
            return SectionAtlas.GetSection();
        }
    }
}
