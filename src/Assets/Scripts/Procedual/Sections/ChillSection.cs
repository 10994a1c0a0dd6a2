/*
 * Random-length section marked CodeOnly that adds nothing to its base.
 */
using _WildCity.Procedual.GameplayModules;

namespace _WildCity.Procedual.Sections
{
    [CodeOnly]
    public class ChillSection : RandomLengthSection
    {
        
    }
}
