/*
 * Keeps the gameplay grid, which maps each Point to its element, together with two queues of
 * callbacks keyed by logical distance, one for the top edge and one for the bottom edge. When
 * TopMoved or BottomMoved reports a new edge position, every queued callback whose distance has
 * been reached runs once and is removed. AddElement sets an element's positions and lets it queue
 * its own callbacks through AddDistanceFunction. A point that is already occupied gets the new
 * element stacked on top of its existing stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace _WildCity.Map
{
    public class GameplayLayout
    {
        private int _currentTopPosition;
        private int _currentBottomPosition;
        /// <summary>
        /// The lists are re-sorted on every add with DistanceFunctionHolder's own ordering. The
        /// move handlers only inspect the first entry, so they stop at the first one not yet
        /// reached.
        /// </summary>
        private List<DistanceFunctionHolder> _functionsTop = new List<DistanceFunctionHolder>();
        private List<DistanceFunctionHolder> _functionsBottom = new List<DistanceFunctionHolder>();
        /// <summary>
        /// Pre-sized for about 20000 cells to avoid regrowth during generation.
        /// </summary>
        private Dictionary<Point, MapElement> _map = new Dictionary<Point, MapElement>(20000);

        public void AddDistanceFunction(int distance, Action function, Edge edge)
        {
            if (edge == Edge.Top)
            {
                _functionsTop.Add(new DistanceFunctionHolder(distance, function));
                _functionsTop.Sort();
                // Once the edge has moved past 0, a newly added function whose distance is already
                // passed fires at once. At position 0 it waits for the next move.
                if (_currentTopPosition > 0)
                {
                    TopMoved(_currentTopPosition);
                }
            }
            else
            {
                _functionsBottom.Add(new DistanceFunctionHolder(distance, function));
                _functionsBottom.Sort();
                if (_currentBottomPosition > 0)
                {
                    BottomMoved(_currentBottomPosition);
                }
            }
        }

        public void TopMoved(int newLogicalPosition)
        {
            _currentTopPosition = newLogicalPosition;
            DistanceFunctionHolder next = _functionsTop.FirstOrDefault();

            // Each reached callback runs before it is removed, and then the new first entry is
            // checked. One move can therefore fire several callbacks in list order.
            while (next != null && next.Distance <= newLogicalPosition)
            {
                next.Function();
                _functionsTop.Remove(next);
                next = null;
                if (_functionsTop.Count > 0)
                {
                    next = _functionsTop.FirstOrDefault();
                }
            }
        }

        public void BottomMoved(int newLogicalPosition)
        {
            _currentBottomPosition = newLogicalPosition;
            DistanceFunctionHolder next = _functionsBottom.FirstOrDefault();

            while (next != null && next.Distance <= newLogicalPosition)
            {
                next.Function();
                _functionsBottom.Remove(next);
                next = null;
                if (_functionsBottom.Count > 0)
                {
                    next = _functionsBottom.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// This overload places the element without queuing any distance callbacks.
        /// </summary>
        public void AddElement(MapElement element, int x, int y, int absoluteLogicalPosition)
        {
            Point point = new Point(x, y);
            AddElement(element, point, absoluteLogicalPosition, false, false);
        }

        /// <summary>
        /// Sets positions and queues callbacks but leaves the grid untouched, so GetElementAt and
        /// IsWalkable do not see the element.
        /// </summary>
        public void AddElementDistanceFunctionsOnly(MapElement element, Point point, int absoluteLogicalPosition, bool addStartDistanceFunction = true, bool addStopDistanceFunction = true)
        {
            element.SetPositions(point, absoluteLogicalPosition);
            element.AddDistanceFunctionCalls(AddDistanceFunction, addStartDistanceFunction, addStopDistanceFunction);
        }
        public void AddElement(MapElement element, Point point, int absoluteLogicalPosition, bool addStartDistanceFunction = true, bool addStopDistanceFunction = true)
        {
            element.SetPositions(point, absoluteLogicalPosition);
            element.AddDistanceFunctionCalls(AddDistanceFunction, addStartDistanceFunction, addStopDistanceFunction);
            // On an occupied point the dictionary keeps the bottom element, and the new one goes
            // on top of the current topmost.
            if (_map.ContainsKey(point))
            {
                _map[point].TopMost.PutOnTop(element);
            }
            else
            {
                _map.Add(point, element);
            }
        }

        public MapElement GetElementAt(Point point)
        {
            MapElement element = null;

            _map.TryGetValue(point, out element);

            return element;
        }

        /// <summary>
        /// A point with no element is never walkable. With ignoreNonWalkables, only a topmost
        /// blocker flagged BlockInviPlayer blocks the point. Otherwise a BlockDirection modifier
        /// equal to fromPoint blocks entry from that side, and the topmost element decides the
        /// rest.
        /// </summary>
        public bool IsWalkable(Point point, bool ignoreNonWalkables = false, Point? fromPoint = null)
        {
            if (!_map.ContainsKey(point))
            {
                return false;
            }

            MapElement element = _map[point];

            if (ignoreNonWalkables)
            {
                if (element.TopMost is MapElementBlocker && ((MapElementBlocker)element.TopMost).BlockInviPlayer)
                    return false;

                return true;
            }
            else
            {
                object modifierValue;

                if (fromPoint != null && element.ContainsModifier(MapElementModifier.BlockDirection, out modifierValue))
                {
                    Point blockDirection = (Point)modifierValue;

                    if (blockDirection == fromPoint.Value)
                    {
                        return false;
                    }
                }
            }

            return element.TopMost.IsWalkable;
        }

        public Dictionary<Point, MapElement> GetElements()
        {
            // Hands out the live dictionary, so any change a caller makes alters the layout
            // itself.
            return _map;
        }

        public bool IsEmpty(int x, int y)
        {
            return !_map.ContainsKey(new Point(x, y));
        }
    }
}
