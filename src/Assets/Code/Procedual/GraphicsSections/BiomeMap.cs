/*
 * Holds biome zones in order of start position and answers which biome covers a logical position.
 * GetForPosition takes the last zone starting at or before the position, so it relies on the array
 * being sorted ascending, as the generator builds it. GetDistanceToClosestBiomeSwitch measures the
 * gap to the nearest zone start in either direction.
 */
using System.Linq;
using UnityEngine;

namespace _WildCity.Procedual
{
    public struct BiomeMap
    {
        private readonly BiomeZone[] _biomes;

        public BiomeMap(BiomeZone[] biomes)
        {
            _biomes = biomes;
        }

        public override string ToString()
        {
            string description = "Biomes: \n";

            if (_biomes == null || _biomes.Length == 0)
            {
                return "No Biomes";
            }

            foreach (var biome in _biomes)
            {
                description += string.Format("Biome Type: {0}, from {1}  \n", biome.Holder, biome.StartPosition);
            }

            return description;
        }

        public GraphicsSections.BiomeHolder GetForPosition(int logicalPosition)
        {
            BiomeZone zone =
                _biomes.LastOrDefault(b => b.StartPosition <= logicalPosition);

            // BiomeZone is a class, so LastOrDefault gives null when every zone starts after the
            // position. In that case the last zone's holder is returned.
            if (zone != null)
            {
                return zone.Holder;
            }

            return _biomes[_biomes.Length - 1].Holder;
        }

        public int GetDistanceToClosestBiomeSwitch(int logicalPosition)
        {
            // Example: starts 0, 120 and 210 with position 150 give distances 150, 30 and 60, so
            // the result is 30. An empty map returns int.MaxValue.
            int closestDistance = int.MaxValue;
            for (int i = 0; i < _biomes.Length; i++)
            {
                int distance = Mathf.Abs(_biomes[i].StartPosition - logicalPosition);
                closestDistance = Mathf.Min(closestDistance, distance);
            }

            return closestDistance;
        }
    }

    /// <summary>
    /// Reference type, which lets GetForPosition detect "no match" as null.
    /// </summary>
    public class BiomeZone
    {
        public readonly int StartPosition;
        public readonly GraphicsSections.BiomeHolder Holder;

        public BiomeZone(GraphicsSections.BiomeHolder holder, int startPosition)
        {
            Holder = holder;
            StartPosition = startPosition;
        }
    }
}
