/*
 * Chooses which biome graphics appear along a level and stores the result in CurrentBiomeMap.
 * BuildMap gives levels 0 and 1 a single fixed biome and sends every other level to
 * GenerateRandomBiomeMap. That method walks from position 0 to the level length, placing random
 * biomes drawn from the set GetBiomesToUse picks for the level. Biome sets are grouped five levels
 * per configuration entry, and past the end of the list the selection cycles through the entries
 * from _loopForm onward. Levels 1 and up also run the tutorial manager's powerup check, and its
 * result can force the city biome at the start.
 */
using System.Collections.Generic;
using AdvancedInspector;
using THUtils;
using UnityEngine;

namespace _WildCity.Procedual
{
    public class BiomeGenerator : ScriptableSingleton<BiomeGenerator>
    {
        [Expandable(false)] [SerializeField] private GraphicsSections.BiomeHolder _zooBiomeHolder;
        [Expandable(false)] [SerializeField] private GraphicsSections.BiomeHolder _level2BiomeHolder;
        [Expandable(false)] [SerializeField] private GraphicsSections.BiomeHolder _cityBiomeHolder;

        [SerializeField] private List<BiomeCollection> _biomeConfigurations;

        [RangeValue(1, 500)] [SerializeField] private AdvancedInspector.RangeInt _biomeLength;

        /// <summary>
        /// Index of the first configuration entry that repeats once the levels run past the list.
        /// Entries before it are used only once. The cycling arithmetic needs
        /// _biomeConfigurations.Count to be greater than this value.
        /// </summary>
        [SerializeField] private int _loopForm = 5;

        /// <summary>
        /// Replaced on every BuildMap call, so it always describes the most recently built level.
        /// </summary>
        [ReadOnly] public BiomeMap CurrentBiomeMap;

        public BiomeMap BuildMap(ProcedualLevelParameters parameters)
        {
            if (parameters.LevelNumber == 0)
            {
                // A single zone that starts at int.MinValue covers every logical position, so
                // GetForPosition always resolves to this holder.
                CurrentBiomeMap = new BiomeMap(new BiomeZone[]
                {
                    new BiomeZone(_zooBiomeHolder, int.MinValue)
                });
            }
            else if (parameters.LevelNumber == 1)
            {
                // Level 1 runs the tutorial check for its side effects but ignores the result,
                // because it always uses the level-2 holder.
                Singleton<TutorialManager>.Instance.CheckPowerupTutorial();

                CurrentBiomeMap = new BiomeMap(new BiomeZone[]
                {
                    new BiomeZone(_level2BiomeHolder, int.MinValue)
                });
            }
            else
            {
                // Whether the check returns a value decides if the first zone is forced to the
                // city biome.
                CurrentBiomeMap = GenerateRandomBiomeMap(parameters,
                    Singleton<TutorialManager>.Instance.CheckPowerupTutorial().HasValue);
            }

            return CurrentBiomeMap;
        }

        private BiomeMap GenerateRandomBiomeMap(ProcedualLevelParameters parameters, bool requirePowerupTutorialBiome)
        {
            //get biomes list to use:
            List<GraphicsSections.BiomeHolder> biomesToUse = GetBiomesToUse(parameters);
            // An empty biome set falls back to a single zoo zone starting at -100.
            if (biomesToUse.Count == 0)
            {
                return new BiomeMap(new BiomeZone[]
                {
                    new BiomeZone(_zooBiomeHolder, -100)
                });
            }
            
            
            List<BiomeZone> biomeZones = new List<BiomeZone>();
            int pointer = 0;
            int levelLength = DifficultyManager.GetLevelLengthForLevel(parameters.LevelNumber);
            // Example: level length 300 and drawn lengths 120, 90 and 110 give zones at 0, 120 and
            // 210. The pointer then reaches 320 and the loop stops. Mathf.Max(1, ...) keeps the
            // pointer moving even if the range yields 0.
            while (pointer < levelLength)
            {
                GraphicsSections.BiomeHolder holderToUse = ProceduralToolkit.RandomE.GetRandom(biomesToUse);
                if (pointer == 0 && requirePowerupTutorialBiome)
                {
                    holderToUse = _cityBiomeHolder;
                }

                // A null entry in the biome set ends generation early, keeping only the zones
                // added so far. If this happens on the first pick, the map has no zones.
                if (holderToUse == null)
                {
                    break;
                }

                biomeZones.Add(new BiomeZone(holderToUse, pointer));
                pointer += Mathf.Max(1, THUtils.UnityUtils.RandomBetween(_biomeLength, true));
            }

            return new BiomeMap(biomeZones.ToArray());
        }

        private List<GraphicsSections.BiomeHolder> GetBiomesToUse(ProcedualLevelParameters parameters)
        {
            // Level 6 always uses the city biome alone, bypassing the configuration list.
            if (parameters.LevelNumber == 6)
            {
                return new List<GraphicsSections.BiomeHolder>() {_cityBiomeHolder};
            }

            // Five levels share one entry: levels 1–5 map to index 0, and levels 7–10 map to index
            // 1.
            int index = (parameters.LevelNumber - 1) / 5;
            if (index < _biomeConfigurations.Count)
            {
                return _biomeConfigurations[index]._biomes;
            }

            // Example: with 8 entries and _loopForm 5, level 46 gives index 9. Then 9 - 5 = 4, 4 %
            // 3 = 1, and entry 6 is used, so entries 5, 6 and 7 repeat in turn.
            index -= _loopForm;
            index = index % (_biomeConfigurations.Count - _loopForm);

            return _biomeConfigurations[index + _loopForm]._biomes;
        }

        /// <summary>
        /// One inspector entry listing the biomes for a five-level block. ToString joins the names
        /// with spaces and writes "NULL " for empty slots.
        /// </summary>
        [System.Serializable]
        private class BiomeCollection
        {
            [SerializeField] public List<GraphicsSections.BiomeHolder> _biomes =
                new List<GraphicsSections.BiomeHolder>();

            public override string ToString()
            {
                string description = string.Empty;
                foreach (var biome in _biomes)
                {
                    if (biome != null)
                    {
                        description += biome.name + " ";
                    }
                    else
                    {
                        description += "NULL ";
                    }
                }

                return description;
            }
        }
    }
}
