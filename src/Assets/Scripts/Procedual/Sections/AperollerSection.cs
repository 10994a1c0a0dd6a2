/*
 * Random-length section with one gameplay module, the serialized aperollers, whose player path is
 * flagged as straight.
 */
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;
using _WildCity.Procedual;
using _WildCity.Procedual.GameplayModules;
using _WildCity.Procedual.Sections.Gameplay;

namespace _WildCity.Procedual.Sections
{
    public class AperollerSection : RandomLengthSection
    {
        [SerializeField] private GMAperoller _aperollers;

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_aperollers);
        }

        /// <summary>
        /// Always true for this section, whatever length is chosen.
        /// </summary>
        protected override bool StraightPlayerPath
        {
            get { return true; }
        }
    }
}
