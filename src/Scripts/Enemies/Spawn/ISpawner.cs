using System;

namespace _WildCity.Enemies.Spawn
{
    /// <summary>
    /// A map element that spawns moving enemies while its part of the level is in view.
    /// </summary>
    public interface ISpawner
    {
        event Action<MovingEnemyBase> Spawned;
    }
}
