using _WildCity.Map;
using Snake;
using UnityEngine;


namespace _WildCity.Enemies.Spawn
{
	public class SnakeSpawnerSingle:PatrolingEnemySpawner<SnakeParameters>
	{
        public SnakeSpawnerSingle(SnakeParameters parameters) : base(parameters)
        {
        }
    }
}
