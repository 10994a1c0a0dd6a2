/*
 * Defines a vertical section whose gameplay content is a single serialized bulls module; as a
 * vertical section, it also records its end row when created.
 */
using System.Collections.Generic;
using _WildCity.Procedual.Sections;
using _WildCity.Procedual.Sections.Gameplay;
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class VerticalBullsSection : VerticalSectionBase
    {
        [SerializeField]
        private GMBullsVertical _bulls;

        #region Inherited members

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_bulls);
        }

        #endregion
    }
}
