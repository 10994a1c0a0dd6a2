/*
 * Builds rolling-enemy lanes across the street, with an ape model standing at each border of the
 * lane. Each lane gets a patrolling spawner, a trail mesh and two apes. The spawner's Spawned
 * event records the new Aperoller in _apeHolders together with its apes and start side, and
 * subscribes to its movement events. Those handlers look the Aperoller up to choose which ape
 * plays a push or receive animation, so a spawned Aperoller must be registered before it starts
 * moving or reaches a point, or the dictionary lookup throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AdvancedInspector;
using JetBrains.Annotations;
using ProceduralToolkit;
using THUtils;
using UnityEngine;
using Random = UnityEngine.Random;
using _WildCity.Enemies;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;

namespace _WildCity.Procedual.Sections.Gameplay
{
    [Serializable]
    public class GMAperoller : GameplayModule<GMAperoller.ParametersAperoller>
    {
        /// <summary>
        /// Border the lane starts from; it sets the spawn tile and the relative spawn direction,
        /// and decides which ape reacts to each movement event.
        /// </summary>
        protected enum SpawnFrom
        {
            Left,
            Right
        }

        [Serializable]
        public class ParametersAperoller : Parameters
        {
            /// <summary>
            /// Scaled between the easy and hard values by DGetValue and passed to the spawner as
            /// its initial speed multiplier.
            /// </summary>
            public float SpeedMultiplier = 1;
            /// <summary>
            /// Passed into AperollerParameters as the first constructor argument, next to the roll
            /// distance.
            /// </summary>
            public float PauseDuration = 0.5f;
        }

        /// <summary>
        /// Links one lane's start side to the apes placed on its left and right border tiles.
        /// </summary>
        private class ApeHolder
        {
            public SpawnFrom SpawnFrom;
            public MapElementApeRollerApe ApeLeft;
            public MapElementApeRollerApe ApeRight;

            public ApeHolder(SpawnFrom spawnFrom, MapElementApeRollerApe apeLeft, MapElementApeRollerApe apeRight)
            {
                SpawnFrom = spawnFrom;
                ApeLeft = apeLeft;
                ApeRight = apeRight;
            }
        }

        [SerializeField] private MovingSpawnGroup _aperollerSpawnGroup;
        [SerializeField] private VaryingLengthMesh _trailMesh;

        [SerializeField] private Transform _monkeyPrefab;

        public override int Priority { get { return 10; } }

        /// <summary>
        /// Filled by SpawnerOnSpawned and read by both animation handlers; it is keyed by the
        /// spawned enemy instance, so each Aperoller reaches only its own lane's apes.
        /// </summary>
        private Dictionary<Aperoller, ApeHolder> _apeHolders = new Dictionary<Aperoller, ApeHolder>();

        public override void Generate(ISectionPlacement sectionPlacement)
        {
            int amount = DGetRandom(_easy.Amount, _hard.Amount);
            // Rows already holding a lane; a candidate on a used row is skipped, so fewer than
            // amount lanes can be placed.
            List<int> usedLines = new List<int>();
            for (int i = 0; i < amount; i++)
            {
                Point point = new Point();
                // A left and a right border tile are both drawn every pass, because both get an
                // ape whichever side the lane starts from.
                var left = RandomE.GetRandom(_streetLayout.LeftBorderTiles);
                var right = RandomE.GetRandom(_streetLayout.RightBorderTiles);
                SpawnFrom spawnFrom = RandomE.Chance(0.5f) ? SpawnFrom.Right : SpawnFrom.Left;
                float spawnDirection = 0;
                switch (spawnFrom)
                {
                    case SpawnFrom.Left:
                        // Spawns one tile inside the border so the border tile stays free for the
                        // ape; relative direction 180 rolls toward the right.
                        point = left + new Point(1, 0);
                        spawnDirection = 180;
                        break;
                    case SpawnFrom.Right:
                        point = right + new Point(-1, 0);
                        spawnDirection = 0;
                        break;
                }

                // Roll distance leaves three tiles of the street width unused, for example width 8
                // gives 5.
                int rollDist = _streetLayout.StreetWidth - 3;
                spawnDirection = sectionPlacement.ConvertRelativeToAbsoluteDirection(spawnDirection);
                // A lane is placed only if LineIsFree accepts the point and its row Y is not yet
                // taken in this section.
                if (LineIsFree(point, sectionPlacement) && !usedLines.Contains(point.Y))
                {
                    usedLines.Add(point.Y);
                    float initialSpeedMultiplier = DGetValue(_easy.SpeedMultiplier, _hard.SpeedMultiplier);
                    Aperoller.AperollerParameters aperollerParameters =
                        new Aperoller.AperollerParameters(
                            DGetValue(_easy.PauseDuration, _hard.PauseDuration),
                            rollDist);

                    // create apes
                    MapElementApeRollerApe apeLeft = new MapElementApeRollerApe();
                    apeLeft.SetPrefab(_monkeyPrefab.gameObject, null, SectionDirection.Right);
                    // Rotations of the two apes differ by 180 degrees, and both add the section's
                    // RotationOffset.
                    apeLeft.SetRotationOffsetAbsolute(180 + sectionPlacement.RotationOffset);
                    sectionPlacement.AddGameplayElement(left, apeLeft);
                    MapElementApeRollerApe apeRight = new MapElementApeRollerApe();
                    apeRight.SetPrefab(_monkeyPrefab.gameObject, null, SectionDirection.Right);
                    apeRight.SetRotationOffsetAbsolute(0 + sectionPlacement.RotationOffset);
                    sectionPlacement.AddGameplayElement(right, apeRight);

                    PatrolingEnemySpawner<Aperoller.AperollerParameters> patrolingEnemySpawner = new PatrolingEnemySpawner<Aperoller.AperollerParameters>(aperollerParameters);
                    // spawnFrom, apeLeft and apeRight are declared inside the loop, so each
                    // spawner's lambda captures its own lane's values.
                    patrolingEnemySpawner.Spawned += o => SpawnerOnSpawned(o, spawnFrom, apeLeft, apeRight);
                    patrolingEnemySpawner.Group =  _aperollerSpawnGroup;
                    patrolingEnemySpawner.Init(spawnDirection, sectionPlacement.SectionDirection, new RangeFloat(1,2), int.MaxValue, 1, 
                        true, initialSpeedMultiplier, new RangeInt(), false, 0);
                    sectionPlacement.AddGameplayElement(point, patrolingEnemySpawner);

                    // Trail length is rollDist + 1 tiles, for example 6 for a roll distance of 5,
                    // and points D180 when the lane starts on the left.
                    if (sectionPlacement.CurrentCurve.IsRightDirection)
                    {
                        //trail
                        sectionPlacement.AddGraphicsElement(point, _trailMesh.GetMesh(rollDist + 1),
                            spawnFrom == SpawnFrom.Left ? Direction.D180 : Direction.D0);
                    }
                    else
                    {
                        sectionPlacement.AddGraphicsElement(point, _trailMesh.GetMesh(rollDist + 1),
                            spawnFrom == SpawnFrom.Left ? Direction.D180 : Direction.D0);
                    }
                }
            }
        }

        /// <summary>
        /// Cast to Aperoller, which throws if the spawner yields another MovingEnemyBase;
        /// Dictionary.Add throws if the same instance is reported twice.
        /// </summary>
        private void SpawnerOnSpawned(MovingEnemyBase movingEnemyBase, SpawnFrom spawnFrom, MapElementApeRollerApe apeLeft, MapElementApeRollerApe apeRight)
        {
            var aperoller = (Aperoller) movingEnemyBase;
            _apeHolders.Add(aperoller, new ApeHolder(spawnFrom, apeLeft, apeRight));
            aperoller.PointReached += AperollerOnPointReached;
            aperoller.StartMovement += AperollerOnStartMovement;
            aperoller.Deactivated += AperollerOnDeactivated;
        }

        /// <summary>
        /// Removes all three handlers from the deactivated enemy so it no longer triggers ape
        /// animations.
        /// </summary>
        private void AperollerOnDeactivated(Aperoller aperoller)
        {
            aperoller.PointReached -= AperollerOnPointReached;
            aperoller.StartMovement -= AperollerOnStartMovement;
            aperoller.Deactivated -= AperollerOnDeactivated;
        }

        private void AperollerOnStartMovement(Aperoller aperoller, bool fromStart)
        {
            var holder = _apeHolders[aperoller];
            // The left ape pushes when a left-start roller leaves its start or a right-start
            // roller leaves the far end; for example SpawnFrom Right with fromStart false picks
            // the left ape.
            bool leftApe = holder.SpawnFrom == SpawnFrom.Left && fromStart ||
                           holder.SpawnFrom == SpawnFrom.Right && !fromStart;

            if (leftApe)
            {
                holder.ApeLeft.AnimPush();
            }
            else
            {
                holder.ApeRight.AnimPush();
            }
        }

        private void AperollerOnPointReached(Aperoller aperoller, bool start)
        {
            var holder = _apeHolders[aperoller];
            // Same mapping as the push handler: the left ape receives at the start of a left-start
            // lane or the far end of a right-start lane.
            bool leftApe = holder.SpawnFrom == SpawnFrom.Left && start ||
                           holder.SpawnFrom == SpawnFrom.Right && !start;

            if (leftApe)
            {
                holder.ApeLeft.AnimReceive();
            }
            else
            {
                holder.ApeRight.AnimReceive();
            }
        }
    }
}
