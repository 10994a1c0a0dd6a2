namespace _WildCity.Map
{
    /// <summary>
    /// Something that stands on map tiles and meets the other objects on the same tile.
    /// </summary>
    public interface ICollisionObject
    {
        CollisionObjectType CollisionObjectType { get; }

        /// <summary>
        /// The other object entered my tile (or I entered its tile). Returning false keeps the entering object off the tile.
        /// </summary>
        bool CollisionObjectEntered(ICollisionObject other);

        void CollisionObjectLeft(ICollisionObject other);

        /// <summary>
        /// The other object on my tile tries to leave it (e.g. the player checks a jump).
        /// </summary>
        void CollisionObjectTryLeft(ICollisionObject other);
    }
}
