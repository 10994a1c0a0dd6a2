/*
 * Defines a random-length section for a horizontal ostrich chase, whose gameplay content is the
 * serialized chase module that GetUsedModules passes to GameplayModulesToList.
 */
using System.Collections.Generic;
using _WildCity.Procedual.Sections;
using _WildCity.Procedual.Sections.Gameplay;
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class HorizontalOstrichChaseSection : RandomLengthSection
    {
        [SerializeField]
        private GMOstrichChaseHorizontal _ostriches;

        #region Implements Section

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_ostriches);
        }

        #endregion
    }
}
