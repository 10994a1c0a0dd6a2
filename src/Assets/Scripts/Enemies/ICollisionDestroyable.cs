namespace _WildCity.Enemies
{
    /// <summary>
    /// Something that destroys the lighter objects it meets (and is destroyed by the heavier ones).
    /// </summary>
    public interface ICollisionDestroyable
    {
        /// <summary>
        /// Negative: neither destroys nor is destroyed.
        /// </summary>
        int Weight { get; }

        bool DestroyOtherSpawnCoin { get; }

        bool HurtPlayer { get; }

        /// <summary>
        /// Objects of the same spawner don't destroy each other.
        /// </summary>
        string SpawnerName { get; }
    }
}
