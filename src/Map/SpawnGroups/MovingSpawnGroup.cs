/*
 * Adds nothing to SpawnGroup; it is the group type a single-enemy spawner draws prefabs from.
 */
using UnityEngine;
using _WildCity.Enemies.Spawn;

public class MovingSpawnGroup : SpawnGroup
{
    
}
