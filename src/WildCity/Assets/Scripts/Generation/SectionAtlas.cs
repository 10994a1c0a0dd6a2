/*
 * Picks which Section comes next during level generation. Initialize loads every Section asset
 * under Resources "Sections" once, indexes code sections by type and builds the spawnable pool. On
 * each call it rebuilds the active pool, filtered by level number or difficulty, and logs each
 * section's share. GetSection needs Initialize first: it serves queued debug sections, then a
 * BlockerFillSection for the last unit, otherwise a weighted random pick among compatible
 * sections. All state is static and persists between levels; Reset restores the repeat-damping
 * multipliers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _WildCity.Map;
using ProceduralToolkit;
using THUtils;
using UnityEngine;
using _WildCity.Procedual.Sections;

namespace _WildCity.Procedual {
    public static class SectionAtlas {
        private static List<Section> _spawnableHoldersOriginal;
        private static List<Section> _spawnableHolders;
        private static bool _initialized;
        private static Queue<Section> _debugSectionsToSpawn;
        private static bool _debugSectionsFillWithRandom;
        /// <summary>
        /// Keyed by concrete type; Dictionary.Add throws if two code-section assets share a type.
        /// </summary>
        private static readonly Dictionary<Type, Section> _codeHolders = new Dictionary<Type, Section>();
        private static readonly Dictionary<Section, float> _originalProbabilities = new Dictionary<Section, float>(); 

        /// <summary>
        /// Returns null only when a debug queue is exhausted and random filling is off.
        /// </summary>
        public static Section GetSection() {
            if (SectionMap.ContinuousParameters.EmptyLevel) {
                // Empty levels get a fresh SpaceSection instance on every call.
                return ScriptableObject.CreateInstance<SpaceSection>();
            }
            if (_debugSectionsToSpawn != null) {
                if (_debugSectionsToSpawn.Count > 0) {
                    return _debugSectionsToSpawn.Dequeue();
                }
                if (!_debugSectionsFillWithRandom) { //null means no more sections there!
                    return null;
                }
            }
            // A single remaining unit is always closed with a blocker fill section.
            if (SectionMap.ContinuousParameters.LevelLengthLeft == 1) {
                return GetCodeSectionByType<BlockerFillSection>();
            }

            var validHolders = _spawnableHolders.Where(h => h.IsCompatible(SectionMap.ContinuousParameters)).ToList();

            // Logs an error and falls back to a blocker fill so generation can continue.
            if (validHolders.Count == 0) {
                Debug.LogError("No compatible section found!");
                validHolders.Add(GetCodeSectionByType<BlockerFillSection>());
            }


            // Weight is the section's curve probability times its repeat multiplier.
            var probabilities = validHolders.Select(o => o.Probability*o.ProbabilityMultiplicator).ToList();

            var chosenSection = validHolders.GetRandom(probabilities);

            // After halving, every pooled section eases 10% toward 1, the chosen one included: 1
            // becomes 0.5 then 0.55, and on a following non-picking call 0.595.
            chosenSection.ProbabilityMultiplicator *= 0.5f;

            for (var i = 0; i < _spawnableHolders.Count; i++) {
                var section = _spawnableHolders[i];
                section.ProbabilityMultiplicator = Mathf.Lerp(section.ProbabilityMultiplicator, 1, 0.1f);
            }

            return chosenSection;
        }

        public static void Reset() {
            for (var i = 0; i < _spawnableHolders.Count; i++) {
                var section = _spawnableHolders[i];
                section.ProbabilityMultiplicator = 1;
            }
        }

        /// <summary>
        /// Returns the registered code-section asset, or a new instance when none of that type was
        /// loaded.
        /// </summary>
        public static T GetCodeSectionByType<T>() where T : Section {
            Section section;
            _codeHolders.TryGetValue(typeof(T), out section);
            var castedSection = (T) section;

            if (castedSection == null) {
                castedSection = ScriptableObject.CreateInstance<T>();
            }

            return castedSection;
        }

        /// <summary>
        /// Unlike the generic overload, this returns null for an unregistered or null type instead
        /// of creating one.
        /// </summary>
        public static Section GetCodeSectionByType(Type type) {
            if (type == null) {
                return null;
            }

            Section section;

            _codeHolders.TryGetValue(type, out section);


            return section;
        }

        /// <summary>
        /// The random-fill flag updates on every call, but the debug queue and the base pool are
        /// set up only on the first call. A non-empty spawnableHolders list replaces the pool
        /// wholesale, skipping the DontUse and CodeSection filtering.
        /// </summary>
        public static void Initialize(List<Section> spawnableHolders = null, List<Section> debugSections = null, bool debugSectionsFillWithRandom = false) {
            _debugSectionsFillWithRandom = debugSectionsFillWithRandom;
            if (!_initialized) {
                if (debugSections != null && debugSections.Count > 0) {
                    _debugSectionsToSpawn = new Queue<Section>(debugSections);
                }
                _initialized = true;
                var sections = new List<Section>(Resources.LoadAll<Section>("Sections"));

                foreach (var section in sections) {
                    if (section.CodeSection) {
                        _codeHolders.Add(section.GetType(), section);
                    }
                }

                _spawnableHoldersOriginal = new List<Section>(sections);

                for (var i = 0; i < _spawnableHoldersOriginal.Count; i++) {
                    if (_spawnableHoldersOriginal[i].DontUse || _spawnableHoldersOriginal[i].CodeSection) {
                        // Decrementing i keeps the index on the element that shifted into the
                        // removed slot.
                        _spawnableHoldersOriginal.RemoveAt(i--); //Don't spawn, don't enable, don't care at all
                    }
                }
                

                if (spawnableHolders != null && spawnableHolders.Count > 0) {
                    _spawnableHoldersOriginal = spawnableHolders;
                }
            }


            // Rebuilt from the base pool on each call so level filtering starts fresh.
            _spawnableHolders = new List<Section>(_spawnableHoldersOriginal);

            var difficultyPercent = DifficultyManager.DifficultyFactor*100;

            // Level bounds take precedence: with appear 3 and disappear 6, levels 3..5 keep the
            // section. Only when both are -1 does the difficulty window apply; a factor of 0.4
            // gives 40, inside a 20..60 window.
            _spawnableHolders.RemoveAll(s => {
                if (s.AppearAtLevel >= 0 || s.DisappearAtLevel >= 0) {
                    //Only if both are -1 remove no base on level number
                    return (s.AppearAtLevel >= 0 && MapManager.Instance.Parameters.LevelNumber < s.AppearAtLevel) || (s.DisappearAtLevel >= 0 && MapManager.Instance.Parameters.LevelNumber >= s.DisappearAtLevel);
                }

                return difficultyPercent < s.AppearAtDifficultyPercent
                       || difficultyPercent > s.DisappearAtDifficultyPercent;
            });


            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine("Current Probabilities:");

            var sorted = new List<Section>(_spawnableHolders);
            sorted.Sort((a, b) => {
                return b.Probability.CompareTo(a.Probability);
            });

            // Shares are each probability over this sum, rounded to whole percent.
            var sum = sorted.Sum(s => s.Probability);

            foreach (var section in sorted) {
                stringBuilder.Append(Mathf.RoundToInt(section.Probability/sum*100).ToString());
                stringBuilder.Append("% ");
                stringBuilder.Append(section.name);
                stringBuilder.Append("- multiplicator: ");
                stringBuilder.AppendLine(section.ProbabilityMultiplicator.ToString());
                // Group sections also list their possible sections, each as a share of the group's
                // own total.
                var groupSection = section as GroupSection;
                if (groupSection != null) {
                    var sectionProbabilitySum = groupSection.PossibleSections.Sum(c => c.Probability);

                    for (var i = 0; i < groupSection.PossibleSections.Count; i ++) {
                        var subSection = groupSection.PossibleSections[i];
                        // Every subsection except the last gets a branch glyph; the last gets a
                        // closing corner.
                        if (i < groupSection.PossibleSections.Count - 1) {
                            stringBuilder.Append("  ┣");
                        } else {
                            stringBuilder.Append("  ┗");
                        }
                        stringBuilder.Append(Mathf.RoundToInt(subSection.Probability/sectionProbabilitySum*100).ToString());
                        stringBuilder.Append("% ");
                        stringBuilder.Append(subSection.name);
                        stringBuilder.Append("- multiplicator: ");
                        stringBuilder.AppendLine(subSection.ProbabilityMultiplicator.ToString());
                    }
                }
            }

            Debug.Log(stringBuilder.ToString());
        }
    }
}
