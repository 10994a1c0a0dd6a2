namespace _WildCity.Map
{
    /// <summary>
    /// Open water: the player drowns here unless something to stand on lies on top of it (a path, a turtle)
    /// or a moving platform floats over it.
    /// </summary>
    public class MapElementWater : MapElement, ICollisionObject
    {
        /// <summary>
        /// Water counts as walkable so the player can step onto it; drowning happens in
        /// CollisionObjectEntered.
        /// </summary>
        public override bool IsWalkable
        {
            get
            {
                return true;
            }
        }

        public CollisionObjectType CollisionObjectType
        {
            get
            {
                return CollisionObjectType.Water;
            }
        }

        public bool CollisionObjectEntered(ICollisionObject other)
        {
            // The player drowns only if nothing lies on top and no moving platform is among the
            // collision objects. The method returns true in either case.
            if (other.CollisionObjectType == CollisionObjectType.Player && OnTopOfMe == null &&
                !CollisionObjectsOnMe.Exists(o => o.CollisionObjectType == CollisionObjectType.MovingPlatform))
            {
                THUtils.Singleton<Player>.Instance.Die(KillReason.Water, DeathAnims.Drowning);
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
