/*
 * A vertical enemy module that spawns only off the sidewalk and is placed after a curve. Its
 * AddSpawn override adds nothing for each spawn point.
 */
using System;
using _WildCity.Enemies;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;
using _WildCity.Procedual.GameplayModules;
using ProceduralToolkit;
using THUtils;

namespace _WildCity.Procedual.Sections.Gameplay
{
    [Serializable]
    public class GMCarsVertical : GMVerticalEnemies
    {
        protected override bool SpawnAlsoOnSidewalk
        {
            get
            {
                return false;
            }
        }

        protected override bool IsAfterCurve
        {
            get
            {
                return true;
            }
        }

        protected override void AddSpawn(Point point, SpawnFromVertical spawnFrom, ISectionPlacement sectionPlacement)
        {
        }
    }
}
