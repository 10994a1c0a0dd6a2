/*
 * Tracks which map tile a child transform of a moving enemy is on and keeps MapManager's collision
 * occupancy for that enemy in step. Awake registers the helper with the parent MovingEnemyBase.
 * Each FixedUpdate converts the transform to a tile and, on a tile change, acts by role: Single
 * moves occupancy, Front enters the new tile, Back leaves the old one, and Middle and Placeholder
 * do nothing. A Front and a Back helper on one enemy therefore enter tiles as the front arrives
 * and leave them as the back passes. OnEnable claims the first tile one fixed update late, and
 * OnDisable leaves the last tile.
 */
using UnityEngine;
using _WildCity.Map;
using THUtils;

namespace _WildCity.Enemies
{
    public class CollisionPlaceHelper : MonoBehaviour
    {
        [SerializeField]
        private CollisionPlaceType _collisionPlaceType;

        /// <summary>
        /// When set, this helper also feeds tile-center detection through
        /// MapManager.CheckReachedCenter on every fixed update.
        /// </summary>
        [SerializeField]
        private bool _sendCenterReached;

        [SerializeField]
        private bool _debug;

        /// <summary>
        /// When set, each tile this helper enters gets a MapElementWalkable through the enemy,
        /// which is removed when the tile is left.
        /// </summary>
        [SerializeField]
        private bool _placeWalkable;

        /// <summary>
        /// Tile seen in the previous active fixed update. It is also the tile OnDisable leaves.
        /// </summary>
        private Point _lastPosition;

        private MovingEnemyBase _collisionObject;

        private Vector3 _lastPositionVector;

        /// <summary>
        /// Center tile last handed to CheckReachedCenter; each step replaces it with that call's
        /// return value.
        /// </summary>
        private Point _lastPositionCenter;

        /// <summary>
        /// Cleared in OnDisable so that FixedUpdate and the deferred OnEnable callback both stop
        /// acting.
        /// </summary>
        private bool _enabled;

        public enum CollisionPlaceType
        {
            Single,
            Front,
            Middle,
            Back,
            Placeholder
        }

        public Point CurrentPosition
        {
            get { return _lastPosition; }
        }

        public CollisionPlaceType PlaceType
        {
            get { return _collisionPlaceType; }
        }

        public void FixedUpdate()
        {
            // While skipped, _lastPosition is not updated, so the next active step compares
            // against the tile from before the skip.
            if (_collisionObject.Destroyed || !_enabled)
            {
                return;
            }

            Point newPos = MapManager.GetMapPos(transform);
            if (_sendCenterReached)
            {
                _lastPositionCenter = MapManager.Instance.CheckReachedCenter(transform.position, _lastPositionCenter,
                    _collisionObject.DistanceAxis, _collisionObject);
            }

            if (newPos != _lastPosition)
            {
                // Placeholder has no case, so like Middle it never changes occupancy on a move.
                switch (_collisionPlaceType)
                {
                    // Moves the enemy out of the previous tile and into the new one in one call,
                    // and reports the new tile to the enemy as its front.
                    case CollisionPlaceType.Single:
                        {
                            MapManager.Instance.CollisionMove(_collisionObject, _lastPosition, newPos);
                            _collisionObject.FrontEnteredNewTile(newPos);
                            if (_placeWalkable)
                            {
                                _collisionObject.PlaceMapElement(newPos, new MapElementWalkable());
                            }
                        }
                        break;
                    case CollisionPlaceType.Front:
                        MapManager.Instance.CollisionManualEnter(_collisionObject, newPos);
                        _collisionObject.FrontEnteredNewTile(newPos);
                        if (_placeWalkable)
                        {
                            _collisionObject.PlaceMapElement(newPos, new MapElementWalkable());
                        }

                        if (_debug)
                        {
                            Debug.Log(newPos);
                        }
                        break;
                    case CollisionPlaceType.Middle:
                        break;
                    case CollisionPlaceType.Back:
                        // Back releases the previous tile, the one it has just left.
                        MapManager.Instance.CollisionManualLeave(_collisionObject, _lastPosition);
                        if (_placeWalkable)
                        {
                            _collisionObject.RemoveMapElement(_lastPosition);
                        }
                        break;
                }
            }

            // Updated whether or not the tile changed, so each step compares with the tile from
            // the step before.
            _lastPosition = newPos;
            _lastPositionVector = transform.position;
        }

        private void Awake()
        {
            // A MovingEnemyBase on this object or a parent must exist; every other method uses it.
            _collisionObject = GetComponentInParent<MovingEnemyBase>();
            _collisionObject.RegisterCollisionHelper(this);
        }

        public void OnEnable()
        {
            _enabled = true;
            // The callback re-checks the enabled flags and Destroyed because the helper may be
            // disabled, or the enemy destroyed, before it runs. Only Front and Single helpers
            // claim a tile at start.
            this.DelayExecNextFixedUpdate(() =>
            {
                if (!_enabled || !isActiveAndEnabled || _collisionObject.Destroyed || (_collisionPlaceType != CollisionPlaceType.Front && _collisionPlaceType != CollisionPlaceType.Single))
                {
                    return;
                }

                _lastPosition = MapManager.GetMapPos(transform);
                MapManager.Instance.CollisionManualEnter(_collisionObject, _lastPosition);
                if (_placeWalkable)
                {
                    _collisionObject.PlaceMapElement(_lastPosition, new MapElementWalkable());
                }
            });

            _lastPositionVector = transform.position;
            // The center tracker starts from the current tile at once, unlike the deferred
            // occupancy.
            _lastPositionCenter = MapManager.GetMapPos(transform);

        }

        public void OnDisable()
        {
            _enabled = false;
            // Runs for every role. For Middle and Back, _lastPosition is simply the last tile
            // FixedUpdate saw.
            MapManager.Instance.CollisionManualLeave(_collisionObject, _lastPosition);
            if (_placeWalkable)
            {
                _collisionObject.RemoveMapElement(_lastPosition);
            }
        }

        public void OnDrawGizmosSelected()
        {
        }
    }
}
