/*
 * Defines a random-length section whose gameplay content is a single serialized snake module,
 * which GetUsedModules passes to GameplayModulesToList.
 */
using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual.Sections.Gameplay;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class SnakeSection : RandomLengthSection
    {
        [SerializeField]
        private GMSnake _crabs;
        
        #region Implements Section

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_crabs);
        }

        #endregion
    }
}
