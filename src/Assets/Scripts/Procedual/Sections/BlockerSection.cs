/*
 * Random-length section that returns its serialized blockers and sewers modules as its gameplay
 * content.
 */
using _WildCity.Procedual.GameplayModules;
using _WildCity.Procedual.Sections.Gameplay;
using System.Collections.Generic;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class BlockerSection : RandomLengthSection
    {
        [SerializeField] private Gameplay.GMBlockers _blockers;
        [SerializeField] private Gameplay.GMSewers _sewers;

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_blockers, _sewers);
        }
    }
}
