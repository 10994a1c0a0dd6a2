/*
 * Adds elephant spawners on the opposite side of the street from the car lanes of a
 * GMCarsHorizontal module already used on the same section. It takes the first such module from
 * the placement's used modules and reads its SpawnPoints. That list is filled only in
 * GMCarsHorizontal.Generate, so there is nothing to mirror unless that module has generated. Each
 * car point gets its own percentage roll, and the difficulty sets the chance.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using ProceduralToolkit;
using THUtils;
using UnityEngine;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;
using _WildCity.Procedual;
using _WildCity.Procedual.Sections.Gameplay;
using Random = UnityEngine.Random;

//this GM add elephant to cars lanes 
[Serializable]
public class GMCarElephant : GameplayModule<GMHorizontalEnemies.ParametersHorizontalEnemies>
{
    [SerializeField] protected MovingSpawnGroup _spawnGroup;

    [RangeValue(0, 100)] [SerializeField] private float _appearPercentageEasy;
    [RangeValue(0, 100)] [SerializeField] private float _appearPercentageHard;
    [RangeValue(-100, 100)] [SerializeField] protected RangeInt _spawnDistance = new RangeInt(-10, 1);

    protected int _spawnDistanceFromStreet = 10; //on how many tiles far will enemies appear from evaluated street section
    public override int Priority { get { return 10; } }

    public override void Generate(ISectionPlacement sectionPlacement)
    {
        List<IGameplayModule> usedModules = sectionPlacement.GetUsedModules();
        GMCarsHorizontal carModule = null;
        for (int i = 0; i < usedModules.Count; i++)
        {
            IGameplayModule module = usedModules[i];
            carModule = module as GMCarsHorizontal;
            if (carModule != null) break;
        }

        // A section without horizontal cars gets no elephants.
        if (carModule == null) return;

        float chance = DGetValue(_appearPercentageEasy, _appearPercentageHard);
        for (int i = 0; i < carModule.SpawnPoints.Count; i++)
        {
            Point spawnPoint = carModule.SpawnPoints[i];

            // The integer Random.Range returns 0 to 99. A chance of 30 therefore passes for values
            // 0 through 29, which is 30 percent.
            if (Random.Range(0, 100) < chance)
            {
                // Mirrors the point to the other side of the street. For example, a car spawning
                // at X = 10 gives an elephant at X = -10.
                spawnPoint.X *= -1;
                float spawnDirection = 0;
                // A negative X means the left side, which gets a relative direction of 180, the
                // same as the Left case in GMCarsHorizontal.
                if (spawnPoint.X < 0)
                {
                    spawnDirection = 180;
                }

                spawnDirection = sectionPlacement.ConvertRelativeToAbsoluteDirection(spawnDirection);

                float initialSpeedMultiplier = DGetRandom(_easy.SpeedMultiplier, _hard.SpeedMultiplier);
                RangeFloat spawnTime = DGetRange(_easy.SpawnTime, _hard.SpawnTime);

                EnemySpawnerSingle enemySpawner = new EnemySpawnerSingle();
                enemySpawner.Group = _spawnGroup;
                // The spawn length is the street width plus the side offset on both sides. For
                // example, a width of 4 gives 4 + 10 * 2 = 24.
                enemySpawner.Init(spawnDirection, sectionPlacement.SectionDirection, spawnTime,
                    _streetLayout.StreetWidth + _spawnDistanceFromStreet * 2,
                    DGetRandom(_easy.InitialSpawnDelay, _hard.InitialSpawnDelay), false, initialSpeedMultiplier,
                    _spawnDistance, false, DGetValue(_easy.PreSpawnTriggerTime, _hard.PreSpawnTriggerTime));
                sectionPlacement.AddGameplayElement(spawnPoint, enemySpawner);
            }
        }
    }
}
