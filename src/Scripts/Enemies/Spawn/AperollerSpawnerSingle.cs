/*
 * Spawner variant typed to Aperoller parameters; it only forwards them to the base constructor.
 */
using UnityEngine;

using _WildCity.Map;

namespace _WildCity.Enemies.Spawn
{
    public class AperollerSpawnerSingle : PatrolingEnemySpawner<Aperoller.AperollerParameters>
    {
        public AperollerSpawnerSingle(Aperoller.AperollerParameters parameters) : base(parameters)
        {
        }
    }
}
