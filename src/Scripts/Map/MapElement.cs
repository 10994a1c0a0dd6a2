/*
 * Base for anything placed on a map tile. Each element tracks the collision objects standing on
 * it, the element stacked on top of it, a set of modifiers with optional data, and its world and
 * logical positions. An entering object is accepted only if every object already present and the
 * newcomer itself agree through CollisionObjectEntered. Leaving notifies the objects that remain.
 * Subclasses decide walkability and register activation callbacks through
 * AddDistanceFunctionCalls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AdvancedInspector;
using THUtils;

namespace _WildCity.Map
{
    public abstract class MapElement
    {
        public abstract bool IsWalkable { get; }

        /// <summary>
        /// If obj was not on this element nothing happens; otherwise only the remaining objects
        /// receive CollisionObjectLeft, not obj itself.
        /// </summary>
        public void CollisionObjectLeave(ICollisionObject obj)
        {
            if (!_collisionObjectsOnMe.Remove(obj))
            {
                return;
            }
            for (int i = 0; i < _collisionObjectsOnMe.Count; i++)
            {
                ICollisionObject other = _collisionObjectsOnMe[i];
                other.CollisionObjectLeft(obj);
            }
        }

        /// <summary>
        /// Notifies every object currently on the element, obj included if it is present, without
        /// removing anything.
        /// </summary>
        public void CollisionObjectTryLeave(ICollisionObject obj)
        {
            for (int i = 0; i < _collisionObjectsOnMe.Count; i++)
            {
                ICollisionObject other = _collisionObjectsOnMe[i];
                other.CollisionObjectTryLeft(obj);
            }
        }


        /// <summary>
        /// Follows the OnTopOfMe chain recursively to the last element, returning this when nothing
        /// is stacked on it.
        /// </summary>
        public MapElement TopMost
        {
            get
            {
                if (_onTopOfMe == null)
                {
                    return this;
                }
                return _onTopOfMe.TopMost;
            }
        }

        /// <summary>
        /// The default registers nothing; subclasses pass a logical position, a callback and an
        /// edge to addFunction.
        /// </summary>
        public virtual void AddDistanceFunctionCalls(Action<int, Action, Edge> addFunction, bool addStartDistanceFunction, bool addStopDistanceFunction)
        {
        }

        /// <summary>
        /// A duplicate entry is ignored. For each object present, both directions are asked; any
        /// refusal rejects the newcomer, yet every object is still notified. The loop runs over a
        /// copy, so callbacks may change the list. On an empty tile the object is always accepted.
        /// </summary>
        public void CollisionObjectEnter(ICollisionObject obj)
        {
            if (_collisionObjectsOnMe.Contains(obj))
            {
                return;
            }
            bool accepted = true;
            foreach (ICollisionObject collisionObject in CollisionObjectsOnMe.ToArray())
            {
                if (!collisionObject.CollisionObjectEntered(obj))
                {
                    accepted = false;
                }
                if (!obj.CollisionObjectEntered(collisionObject))
                {
                    accepted = false;
                }
            }
            if (accepted)
            {
                _collisionObjectsOnMe.Add(obj);
            }
        }

        public List<ICollisionObject> CollisionObjectsOnMe
        {
            get
            {
                return _collisionObjectsOnMe;
            }
        }

        public MapElement OnTopOfMe
        {
            get
            {
                return _onTopOfMe;
            }

            set
            {
                _onTopOfMe = value;
            }
        }

        public bool ContainsModifier(MapElementModifier modifier, out object data)
        {
            return _modifiers.TryGetValue(modifier, out data);
        }

        /// <summary>
        /// Adding the same modifier a second time keeps the data from the first add.
        /// </summary>
        public void AddModifier(MapElementModifier modifier, object data = null)
        {
            if (!_modifiers.ContainsKey(modifier))
            {
                _modifiers.Add(modifier, data);
            }
        }

        public int ModifierCount
        {
            get
            {
                return _modifiers.Count;
            }
        }

        public void RemoveModifier(MapElementModifier modifier)
        {
            _modifiers.Remove(modifier);
        }

        public void PutOnTop(MapElement element)
        {
            _onTopOfMe = element;
        }

        public virtual void SetPositions(Point worldPos, int logicalPos)
        {
            _logicalPositionAbsolute = logicalPos;
            _worldPosition = worldPos;
        }

        [Inspect]
        private MapElement _onTopOfMe;

        [Inspect]
        protected int _logicalPositionAbsolute;

        [Inspect]
        protected Point _worldPosition;

        [Inspect]
        private List<ICollisionObject> _collisionObjectsOnMe = new List<ICollisionObject>();

        [Inspect] 
        private Dictionary<MapElementModifier, object> _modifiers = new Dictionary<MapElementModifier, object>();
    }
}
