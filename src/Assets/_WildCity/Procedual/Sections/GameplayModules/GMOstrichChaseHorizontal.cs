using System;

namespace _WildCity.Procedual.Sections.Gameplay
{
    /// <summary>
    /// Ostriches racing across the street; its spawn group and parameters make the chase.
    /// </summary>
    [Serializable]
    public class GMOstrichChaseHorizontal : GMHorizontalEnemies
    {
    }
}
