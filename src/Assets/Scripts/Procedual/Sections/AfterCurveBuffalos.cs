/*
 * Section placed after a curve whose only gameplay module is the serialized vertical bulls module,
 * returned by GetUsedModules.
 */
using System.Collections.Generic;
using _WildCity.Procedual;
using _WildCity.Procedual.Sections.Gameplay;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class AfterCurveBuffalos : AfterCurveSection
    {
        [SerializeField] private GMBullsVertical _bulls;

        public override List<IGameplayModule> GetUsedModules()
        {
            return GameplayModulesToList(_bulls);
        }
    }
}
