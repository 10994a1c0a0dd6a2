/*
 * A patrolling enemy spawner fixed to snake parameters, which it passes unchanged to the base.
 */
using _WildCity.Map;
using SnakeParameters = _WildCity.Enemies.Snake.SnakeParameters;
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
