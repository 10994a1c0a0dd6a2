/*
 * Pairs an action with the logical distance at which it should run and orders holders by that
 * distance. Ties are broken by a random key fixed at construction, so holders at equal distances
 * sort in an arbitrary but stable order.
 */
using System;
using _WildCity.Procedual;
using THUtils;

namespace _WildCity.Map
{
    public class DistanceFunctionHolder : IComparable<DistanceFunctionHolder>
    {
        public int Distance;
        public Action Function;
        /// <summary>
        /// Random value in [0, int.MaxValue); CompareTo returns 0 for equal distances only if two
        /// draws coincide.
        /// </summary>
        private int _orderInt;

        public DistanceFunctionHolder(int distance, Action function)
        {
            Distance = distance;
            Function = function;
            _orderInt = UnityEngine.Random.Range(0, int.MaxValue);
        }

        public override string ToString()
        {
            return string.Format("Distance: {0}, Target: {1}", Distance, Function.Target);
        }

        public int CompareTo(DistanceFunctionHolder other)
        {
            int compId = Distance.CompareTo(other.Distance);
            if (compId == 0)
            {
                return _orderInt.CompareTo(other._orderInt);
            }
            return compId;
        }
    }
}
