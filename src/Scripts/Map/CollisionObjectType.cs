/*
 * The kind each ICollisionObject reports when objects share a map tile.
 */
namespace _WildCity.Map
{
    public enum CollisionObjectType
    {
        Player,
        Coin,
        Water,
        Trigger,
        MovingEnemy,
        StaticEnemy,
        Blocker,
        MovingPlatform
    }
}
