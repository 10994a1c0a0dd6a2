/*
 * A map element whose IsWalkable is always true.
 */
namespace _WildCity.Map
{
    public class MapElementWalkable : MapElement
    {
        public override bool IsWalkable
        {
            get
            {
                return true;
            }
        }
    }
}
