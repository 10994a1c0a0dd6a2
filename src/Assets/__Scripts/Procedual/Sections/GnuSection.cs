/*
 * A vertical section whose gameplay consists of four modules set in the inspector: blockers,
 * vertical bulls, crabs and sewers. GetUsedModules hands all four to the base helper, in that
 * order.
 */
using System.Collections.Generic;
using _WildCity.Procedual.GraphicsSections;
using _WildCity.Map;
using _WildCity.Procedual.Sections.Gameplay;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class GnuSection : VerticalSectionBase
    {
        [SerializeField]
        private GMBlockers _blockers;
        [SerializeField]
        private GMBullsVertical _bulls;
        [SerializeField]
        private GMCrabs _crabs;
        [SerializeField]
        private GMSewers _sewers;

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_blockers, _bulls, _crabs, _sewers);
        }
    }
}
