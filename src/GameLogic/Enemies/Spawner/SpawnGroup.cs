/*
 * Picks an enemy prefab at random from an inspector-set list, weighted by each entry's
 * Probability. GetRandomItem makes two passes over the entries with the same skip rule. The first
 * pass sums the weights of the entries allowed this time. The second draws a number in that range
 * and walks a running total until the total reaches the draw. The caller passes back its previous
 * pick, so an entry flagged NoDoubleSpawn whose prefab matches it is left out.
 */
using System;
using AdvancedInspector;
using UnityEngine;

namespace _WildCity.Enemies.Spawn
{
    public class SpawnGroup : ScriptableObject
    {
        [SerializeField]
        private SpawnProbabilityHolder[] _possibleEnemies;

        /// <summary>
        /// Example: weights 100, 300 and 600 give a total of 1000, and a draw of 350 passes 100 and
        /// stops at the second entry because 350 &lt;= 400. An entry with no prefab doesn't end the
        /// walk, because the total only grows and the next entry with a prefab is returned. Null
        /// comes back for an empty list, when every entry is skipped, or when no prefab follows the
        /// draw.
        /// </summary>
        public GameObject GetRandomItem(GameObject lastItem)
        {
            float maxProbability = 0;
            for (var i = 0; i < _possibleEnemies.Length; i++)
            {
                var item = _possibleEnemies[i];
                // The skip applies only when there is more than one entry, so a single-entry group
                // can still repeat. This check must match the one in the second loop, or the drawn
                // range and the walk disagree.
                if (item.NoDoubleSpawn && _possibleEnemies.Length > 1 && item.EnemyPrefab != null && item.EnemyPrefab.gameObject == lastItem)
                    continue;
                maxProbability += item.Probability;
            }
            var probabilityThreshold = UnityEngine.Random.Range(0.0f, maxProbability);
            float probabilityAccumulator = 0;
            for (var i = 0; i < _possibleEnemies.Length; i++)
            {
                var item = _possibleEnemies[i];
                if (item.NoDoubleSpawn && _possibleEnemies.Length > 1 && item.EnemyPrefab != null && item.EnemyPrefab.gameObject == lastItem)
                    continue;
                probabilityAccumulator += item.Probability; 
                if (probabilityThreshold <= probabilityAccumulator)
                {
                    if (item.EnemyPrefab != null)
                        return item.EnemyPrefab.gameObject;
                }
            }

            return null;
        }
    }

    [Serializable]
    public class SpawnProbabilityHolder
    {
        public MonoBehaviour EnemyPrefab;

        [Tooltip("This prevents the same Enemy spawning two times right behind each other")]
        public bool NoDoubleSpawn;

        [RangeValue(0,1000)]
        public float Probability = 500;

        /// <summary>
        /// Inspector label, for example "EMPTY - 500" for an entry with no prefab, with a suffix
        /// when NoDoubleSpawn is set.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} - {1}{2}", EnemyPrefab == null ? "EMPTY" : EnemyPrefab.name, Probability,
                NoDoubleSpawn ? " - No Double Spawn" : string.Empty);
        }
    }
}
