/*
 * Markers a map element carries, set by MapManager.AddModifier and checked by ContainsModifier.
 */
namespace _WildCity.Map
{
    public enum MapElementModifier
    {
        BlockDirection,
        CarStopZone
    }
}
