/*
 * Defines a random-length section whose gameplay content is a single serialized timed-blocker
 * module, which GetUsedModules passes to GameplayModulesToList.
 */
using System.Collections.Generic;
using _WildCity.Procedual.Sections;
using _WildCity.Procedual.Sections.Gameplay;
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class TimedBlockerSection : RandomLengthSection
    {
        [SerializeField]
        private GMBlockersTimed _timedBlockers;
        
        #region Implements Section

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_timedBlockers);
        }

        #endregion
    }
}
