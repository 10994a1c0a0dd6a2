namespace _WildCity.Map
{
    /// <summary>
    /// Kills the player who enters its tile, e.g. the water beside the map edge or an open sewer.
    /// </summary>
    public class PlayerKillCollisionObject : ICollisionObject
    {
        private readonly KillReason _killReason;

        public PlayerKillCollisionObject(KillReason killReason)
        {
            _killReason = killReason;
        }

        /// <summary>
        /// Unless it is set, this is the DeathAnims value 0.
        /// </summary>
        public DeathAnims DeathAnim { get; set; }

        public CollisionObjectType CollisionObjectType
        {
            get
            {
                // Reports StaticEnemy rather than a kind of its own, so the player's collisions
                // treat it as a static enemy.
                return CollisionObjectType.StaticEnemy;
            }
        }

        public bool CollisionObjectEntered(ICollisionObject other)
        {
            if (other.CollisionObjectType == CollisionObjectType.Player)
            {
                THUtils.Singleton<Player>.Instance.Die(_killReason, DeathAnim);
            }
            return true;
        }

        public void CollisionObjectLeft(ICollisionObject other)
        {
        }

        public void CollisionObjectTryLeft(ICollisionObject other)
        {
        }
    }
}
