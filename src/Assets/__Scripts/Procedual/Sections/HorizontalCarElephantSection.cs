/*
 * Extends the horizontal car section with an elephant module, so the inherited cars and the
 * elephant are both reported as gameplay modules.
 */
using System.Collections.Generic;
using _WildCity.Procedual.Sections;
using _WildCity.Map;
using UnityEngine;

public class HorizontalCarElephantSection : HorizontalCarSection
{
    [SerializeField]
    private GMCarElephant _elephant;

    #region Implements Section

    public override List<IGameplayModule> GetUsedModules()
    {
        return GameplayModulesToList(_cars, _elephant);
    }

    #endregion
}
