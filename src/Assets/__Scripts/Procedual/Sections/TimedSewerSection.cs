/*
 * Defines a random-length section that combines timed sewers with static blockers. GetUsedModules
 * passes both serialized modules to GameplayModulesToList, sewers first.
 */
using System.Collections.Generic;
using _WildCity.Procedual.Sections;
using _WildCity.Procedual.Sections.Gameplay;
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class TimedSewerSection : RandomLengthSection
    {
        [SerializeField]
        private GMSewersTimed _timedSewers;
        [SerializeField]
        private GMBlockers _blockers;
        
        #region Implements Section

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_timedSewers, _blockers);
        }

        #endregion
    }
}
