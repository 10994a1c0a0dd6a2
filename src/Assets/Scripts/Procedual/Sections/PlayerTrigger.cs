using _WildCity.Map;

namespace _WildCity.Procedual.Sections
{
    /// <summary>
    /// An invisible object on a tile of a section that reacts to the player entering the tile or trying to leave it.
    /// It puts itself on the map when created.
    /// </summary>
    public abstract class PlayerTrigger : ICollisionObject
    {
        protected PlayerTrigger(ISectionPlacement sectionPlacement, Point position)
        {
            sectionPlacement.AddCollisionObject(position, this);
        }

        public CollisionObjectType CollisionObjectType
        {
            get { return CollisionObjectType.Trigger; }
        }

        public bool CollisionObjectEntered(ICollisionObject other)
        {
            if (other.CollisionObjectType == CollisionObjectType.Player)
            {
                OnPlayerEnter();
            }
            return true;
        }

        public void CollisionObjectLeft(ICollisionObject other)
        {
        }

        public void CollisionObjectTryLeft(ICollisionObject other)
        {
            if (other.CollisionObjectType == CollisionObjectType.Player)
            {
                OnPlayerTryLeave();
            }
        }

        protected abstract void OnPlayerEnter();

        protected abstract void OnPlayerTryLeave();
    }
}
