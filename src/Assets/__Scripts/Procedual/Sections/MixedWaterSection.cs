/*
 * Extends the moving-platform water section with a timed-turtle module. The turtle module is
 * appended to the inherited module list, so platforms and turtles are both used, and module
 * generation is left to the base implementation.
 */
using System.Collections.Generic;
using _WildCity.Procedual.Sections.Gameplay;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
    public class MixedWaterSection : MovingPlatformSectionBase
    {
        [SerializeField]
        private GMTurtlesTimed _timedTurtles;
        
        #region Implements Section
        public override List<IGameplayModule> GetUsedModules()
        {
            var modules = base.GetUsedModules();
            modules.Add(_timedTurtles);
            return modules;
        }

        protected override void GenerateModules(ISectionPlacement sectionPlacement)
        {
            base.GenerateModules(sectionPlacement);
        }
        #endregion
    }
}
