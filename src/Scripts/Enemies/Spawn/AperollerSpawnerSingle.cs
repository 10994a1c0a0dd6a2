using UnityEngine;

using _WildCity.Map;
using _WildCity.Map.Section;

namespace _WildCity.Enemies.Spawn
{
    public class AperollerSpawnerSingle : PatrolingEnemySpawner<Aperoller.AperollerParameters>
    {
        public AperollerSpawnerSingle(Aperoller.AperollerParameters parameters) : base(parameters)
        {
        }
    }
}
