/*
 * Receives the tile whose center a moving object has just reached.
 */
namespace _WildCity.Map
{
    public interface ICenterReachedNotify
    {
        void ObjectCenterReached(Point point);
    }
}
