/*
 * Defines a random-length section whose gameplay content is a horizontal gazelle module, which
 * GetUsedModules passes to GameplayModulesToList as its single module.
 */
using System.Collections.Generic;
using _WildCity.Procedual.Sections;
using _WildCity.Procedual.Sections.Gameplay;
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class HorizontalGazelleSection : RandomLengthSection
    {
        [SerializeField]
        private GMGazellesHorizontal _gazelles;

        #region Implements Section

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_gazelles);
        }

        #endregion
    }
}
