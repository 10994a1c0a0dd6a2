/*
 * Defines a random-length section built around a horizontal horde module. GetUsedModules passes
 * that single serialized module to GameplayModulesToList, and the field is protected so subclasses
 * can reach it.
 */
using System.Collections.Generic;
using _WildCity.Procedual.Sections;
using _WildCity.Procedual.Sections.Gameplay;
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class HorizontalHordeSection : RandomLengthSection
    {
        [SerializeField]
        protected GMHorizontalHorde _horde;

        #region Implements Section

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_horde);
        }

        #endregion
    }
}
