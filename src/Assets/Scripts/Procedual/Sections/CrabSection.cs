/*
 * Random-length section holding the crabs module. Its length is fixed when the section is created.
 */
using System.Collections.Generic;
using _WildCity.Procedual;
using _WildCity.Procedual.GameplayModules;
using _WildCity.Procedual.Sections.Gameplay;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class CrabSection : RandomLengthSection
    {
        [SerializeField] private GMCrabs _crabs;

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_crabs);
        }

        protected override internal void OnCreateSection()
        {
            // Biomes with a default level width under 4 force a length of 1. Otherwise the length
            // is drawn by DifficultyManager between LengthEasy and LengthHard.
            if (CurrentCurve.Biome.DefaultLevelWidth < 4)
            {
                _length = 1;
            }
            else
            {
                _length = DifficultyManager.GetRandom(LengthEasy, LengthHard);
            }
        }
    }
}
