using System;
using System.Collections.Generic;
using _WildCity.Enemies;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;

namespace _WildCity.Procedual.Sections.Gameplay
{
    /// <summary>
    /// Platforms drifting across the water on the chosen lines; the lines without platforms stay free for other modules (turtles).
    /// </summary>
    [Serializable]
    public class GMMovingPlatforms : GMHorizontalEnemies
    {
        public List<int> FreeLines { get; private set; }

        public override void Generate(ISectionPlacement sectionPlacement)
        {
            base.Generate(sectionPlacement);

            FreeLines = new List<int>();
            for (int y = 0; y < sectionPlacement.Length; y++)
            {
                if (!_spawnPoints.Exists(p => p.Y == y))
                {
                    FreeLines.Add(y);
                }
            }
        }

        protected override void AddSpawn(Point point, SpawnFrom spawnFrom, ISectionPlacement sectionPlacement, ISpawner spawner)
        {
            //platforms surface and dive at the banks of the river
            int bank = _streetLayout.StreetWidth / 2;
            spawner.Spawned += enemy =>
            {
                MovingPlatform platform = enemy as MovingPlatform;
                if (platform != null)
                {
                    platform.setDivePoints(sectionPlacement.GetWorldPosition(new Point(-bank - 1 - platform.DiveOffset, point.Y)),
                        sectionPlacement.GetWorldPosition(new Point(bank + platform.DiveOffset, point.Y)));
                }
            };
        }
    }
}
