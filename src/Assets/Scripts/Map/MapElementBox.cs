/*
 * A breakable box on the street that holds coins and bananas. The constructor rolls both amounts
 * from the difficulty settings and adds the coins to the score's maximum at once. The pooled box
 * model is spawned one logical position before the element and despawned one after. When the
 * player runs into it, the box plays a particle effect and a sound, then gathers street points a
 * few rows ahead. Coins are placed first, then bananas, each at a random free point and each
 * jumping there from the box. The box then leaves the collision system and despawns its model.
 */
using System.Collections.Generic;
using System.Linq;
using _WildCity.Procedual;
using DG.Tweening;
using ProceduralToolkit;
using PathologicalGames;
using THUtils;
using UnityEngine;
using UnityEngine.Assertions;

namespace _WildCity.Map
{
    public class MapElementBox : MapElement, IPrefabSpawnable, ICollisionObject
    {
        private GameObject _prefab;
        private GameObject _box;

        private GameObject _bananaPrefab;
        private AudioClip _collectionSound;
        private AudioClip _coinCollectSound;

        /// <summary>
        /// These are drawn once in the constructor; the collision handler works on a copy, so the
        /// fields stay fixed.
        /// </summary>
        private int _bananaAmount;
        private int _coinAmount;

        private SectionDirection _direction;

#region IPrefabSpawnable

        public void SetPrefab(GameObject prefab, AudioClip collectionSound, SectionDirection direction)
        {
            _direction = direction;
            _collectionSound = collectionSound;
            _prefab = prefab;
        }

        public void SetBananaPrefab(GameObject bananaPrefab)
        {
            _bananaPrefab = bananaPrefab;
        }

        public void SetCoinCollectSound(AudioClip coinCollectSound)
        {
            _coinCollectSound = coinCollectSound;
        }

#endregion

        public MapElementBox()
        {
            var inst = Singleton<CoinSpawner>.Instance;
            // The banana count is drawn between the easy and hard settings and shaped by its own
            // difficulty curve. The coin count below uses no curve.
            _bananaAmount = DifficultyManager.GetRandom(inst.EasyBoxSettings.BananaAmount, inst.HardBoxSettings.BananaAmount, inst.BoxBananaDifficultyCurve);
            _coinAmount = DifficultyManager.GetRandom(inst.EasyBoxSettings.CoinAmount, inst.HardBoxSettings.CoinAmount);

            // The coins count toward the level's maximum as soon as the box is built, before it is
            // ever opened.
            Singleton<ScoreManager>.Instance.AddMaxCoins(_coinAmount);
        }

        public override bool IsWalkable
        {
            get { return true; }
        }

        public override void AddDistanceFunctionCalls(System.Action<int, System.Action, Edge> addFunction, bool addStartDistanceFunction, bool addStopDistanceFunction)
        {
            // The box model exists only within one logical position either side of the element.
            if (addStartDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute - 1, Activate, Edge.Top);
            if (addStopDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute + 1, Deactivate, Edge.Bottom);
        }

        private void Deactivate()
        {
            DespawnBox();
        }

        private void DespawnBox()
        {
            // The null check lets DespawnBox run from both the collision and Deactivate without
            // despawning twice.
            if (_box != null)
            {
                PoolManager.Pools["Objects"].Despawn(_box.transform);
                _box = null;
            }
        }

        private void Activate()
        {
            _box =
                PoolManager.Pools["Objects"].Spawn(_prefab.transform, (Vector3) _worldPosition, Quaternion.identity).
                    gameObject;
            if (_direction == SectionDirection.Left)
            {
                // Boxes in left-running sections turn -90 degrees about the vertical axis.
                _box.transform.Rotate(Vector3.up,-90f);
            }
        }

#region ICollisionObject

        /// <summary>
        /// The box reports itself as the Coin type, so the player meets it as a pickup rather than
        /// an obstacle.
        /// </summary>
        public CollisionObjectType CollisionObjectType { get { return CollisionObjectType.Coin; } }

        public bool CollisionObjectEntered(ICollisionObject other)
        {
            if (other.CollisionObjectType == CollisionObjectType.Player)
            {
                var inst = Singleton<CoinSpawner>.Instance;

                PoolManager.Pools["Particles"].Spawn(inst.BoxSpawnSettings.BoxDestroyParticlePrefab, (Vector3)_worldPosition, inst.BoxSpawnSettings.BoxDestroyParticlePrefab.transform.rotation);

                Singleton<AudioManager>.Instance.PlayEffect(_collectionSound);

                // Coins are placed first. A box with no coins starts straight away in banana mode
                // with the banana count.
                var coinMode = true;
                var amount = _coinAmount;
                if (amount == 0)
                {
                    amount = _bananaAmount;
                    coinMode = false;
                }
                // This counts consecutive failed draws. Every successful placement resets it, so
                // the loop gives up only after 100 misses in a row.
                int errors = 0;
                List<Point> possiblePositions = new List<Point>();
                // Candidates cover six rows from 3 to 8 positions ahead. For a box at 20 that is
                // rows 23 to 28, and each row is looked up in whichever section holds it.
                for (int i = _logicalPositionAbsolute + 3; i < _logicalPositionAbsolute + 9; i++)
                {
                    var section = Singleton<MapManager>.Instance.SectionMap.GetSectionForLogicalPosition(i);
                    // Lanes run from -width/2 up to width/2 - 1 with integer division. A width of
                    // 4 gives the lanes -2, -1, 0 and 1.
                    for (int j = -section.StreetWidth / 2; j < section.StreetWidth / 2; j++)
                    {
                        int localPos = i - section.LogicalStartPosition;
                        Point position = new Point(j, localPos);
                        possiblePositions.Add(section.GetWorldPosition(position));
                    }
                }

                Debug.Log("Boxspawning " + _coinAmount + " coins and " + _bananaAmount + " bananas, available points: " + possiblePositions.Count);

                while (amount > 0 && errors < 100)
                {
                    // Points are drawn with replacement, so one spot can come up again. The IsFree
                    // check below rejects it once it is filled.
                    Point position = possiblePositions.GetRandom();
                    if (Singleton<MapManager>.Instance.IsFree(position))
                    {
                        if (!coinMode)
                        {
                            int logicalPosition = Singleton<MapManager>.Instance.CurveMap.GetLogicalPositionForStreetWorldPos(position);
                            var sections = Singleton<MapManager>.Instance.SectionMap.Sections;

                            Section section = null;
                            // The scan keeps the last section whose start is at or below the
                            // position and stops at the first one past it. This relies on Sections
                            // being in ascending start order.
                            for (int index = 0; index < sections.Count; index++)
                            {
                                var candidate = sections[index];
                                if (candidate.LogicalStartPosition > logicalPosition)
                                    break;
                                section = candidate;
                            }

                            if (section != null)
                            {
                                var sectionPos = section.GetSectionPosition(position);
                                var path = section.GetFreePlayerPath();
                                // Only bananas that would land on the free player path need their
                                // whole 3x3 neighbourhood free. Off-path points, or points with no
                                // section found, are placed without that check.
                                if (path.Contains(sectionPos))
                                {
                                    var err = false;
                                    // The scan covers X-1 to X+1 and Y-1 to Y+1, including the
                                    // point itself. The inner break and the outer !err condition
                                    // stop at the first occupied cell.
                                    for (int x = position.X - 1; x < position.X + 2 && !err; x++)
                                    {
                                        for (int y = position.Y - 1; y < position.Y + 2; y++)
                                        {
                                            if (!Singleton<MapManager>.Instance.IsFree(new Point(x, y)))
                                            {
                                                Debug.Log("Abort placing banana!");
                                                err = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (err)
                                    {
                                        // A blocked neighbourhood counts as a failed draw, and the
                                        // loop tries another point.
                                        errors++;
                                        continue;
                                    }
                                }
                            }

                            amount--;
                            errors = 0;
                            BananaBlocker bananaElement = new BananaBlocker(ScriptableSingleton<BlockerSettings>.Instance.BananaBlockerPrefab);
                            Singleton<MapManager>.Instance.GameplayLayout.AddElement(bananaElement, position, logicalPosition, true, true);
                            // The banana is activated at once so its model exists to animate, even
                            // though the map has not reached it yet.
                            bananaElement.Activate();

                            GameObject banana = bananaElement.GetBlockerPrefab();

                            ParticleSystem spawnedParticles =
                                PoolManager.Pools["Particles"].Spawn(inst.BoxSpawnSettings.BananaFlyParticlePrefab, Vector3.zero, Quaternion.identity, banana.transform);
                            spawnedParticles.transform.localPosition = Vector3.zero;
                            spawnedParticles.Play();
                            // The banana is moved to the box first, so the jump tween carries it
                            // from the box to its tile.
                            banana.transform.position = (Vector3)_worldPosition;
                            banana.transform.DOJump(position, inst.BoxSpawnSettings.JumpHeight, inst.BoxSpawnSettings.NumJumps, inst.BoxSpawnSettings.Duration).SetEase(inst.BoxSpawnSettings.EasingCurve).OnComplete(() =>
                            {
                                Vector3 bPos = banana.transform.position;
                                // The height is set to 0 once the jump ends, so the banana rests
                                // on the ground.
                                bPos.y = 0;
                                banana.transform.position = bPos;

                                // despawn particles
                                spawnedParticles.transform.SetParent(PoolManager.Pools["Particles"].group);
                                spawnedParticles.Stop();
                                // The banana is registered into the collision system for its tile
                                // only when the jump completes.
                                Singleton<MapManager>.Instance.CollisionManualEnter(bananaElement, position);
                            });
                        }
                        else
                        {
                            amount--;
                            errors = 0;
                            // add coin
                            MapElementCoin coin = new MapElementCoin();
                            coin.SetPrefab(inst.CoinPrefab, _coinCollectSound, _direction);
                            // AnimateFrom must be set before AddElement, so the coin's OnSpawn
                            // sees the box position whenever it is activated.
                            coin.AnimateFrom((Vector3) _worldPosition);
                            Singleton<MapManager>.Instance.AddElement(coin, position, CurveMap.Instance.GetLogicalPositionForStreetWorldPos(position));
                            Singleton<MapManager>.Instance.CollisionManualEnter(coin, position);
                            // When the last coin is placed, the loop switches to bananas and
                            // carries on in the same pass.
                            if (amount == 0)
                            {
                                amount = _bananaAmount;
                                coinMode = false;
                            }
                        }
                    }
                    else errors++;
                }

                if (errors >= 100) Debug.LogError("Could not spawn all Items from box!");
                // The box takes itself out of the collision system for its tile and then despawns
                // its model, so the player cannot open it again.
                Singleton<MapManager>.Instance.CollisionManualLeave(this, _worldPosition);
                // Despawn
                DespawnBox();
            }
            return true;
        }

        public void CollisionObjectLeft(ICollisionObject other)
        {
        }

        public void CollisionObjectReachedCenter(ICollisionObject other)
        {
        }

        public void CollisionObjectTryLeft(ICollisionObject other)
        {
        }

        public void FrontEnteredNewTile(Point point)
        {
        }

#endregion
    }
}
