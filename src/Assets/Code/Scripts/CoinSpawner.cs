/*
 * Places collectible coins, diamonds and boxes on a generated level, and spawns bursts of coins
 * during play. SpawnCoins filters the section map into candidate sections and derives each count
 * from the level length and level number. It then hands each type to SpawnObjects, which keeps
 * picking random free path points and attaches an element wherever the gameplay-layout tile is
 * walkable and unoccupied. SpawnCoin scans a few logical rows ahead of a world position for free
 * tiles and drops coins, with at most one diamond, that animate from that position. The box
 * settings and curve are exposed for other code to read.
 */
using System;
using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual;
using _WildCity.Procedual.Sections;
using AdvancedInspector;
using Unitilities.Tuples;
using UnityEngine;
using Random = UnityEngine.Random;

public class CoinSpawner : THUtils.Singleton<CoinSpawner>
{
    /// <summary>
    /// Inspector ranges from 0 to 10 for how many bananas and coins a box holds. Easy and hard
    /// variants are exposed through the properties below.
    /// </summary>
    [Serializable]
    public class BoxSettings
    {
        [RangeValue(0, 10)] public AdvancedInspector.RangeInt BananaAmount = new AdvancedInspector.RangeInt(0, 3);
        [RangeValue(0, 10)] public AdvancedInspector.RangeInt CoinAmount = new AdvancedInspector.RangeInt(2, 5);
    }

    /// <summary>
    /// Particle and jump-tween parameters for box contents, exposed through BoxSpawnSettings.
    /// </summary>
    [Serializable]
    public class BoxSpawningSettings
    {
        public ParticleSystem BoxDestroyParticlePrefab;

        public ParticleSystem BananaFlyParticlePrefab;
        public ParticleSystem CoinFlyParticlePrefab;

        public float JumpHeight = 1.0f;
        public int NumJumps = 1;
        public float Duration = 0.5f;
        public AnimationCurve EasingCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    }

    [SerializeField] private GameObject _coinPrefab;
    [SerializeField] private AudioClip _coinCollectSound;

    [SerializeField] private GameObject _diamondPrefab;
    [SerializeField] private AudioClip _diamondCollectSound;

    [SerializeField] private GameObject _boxPrefab;
    [SerializeField] private AudioClip _boxCollectSound;
    [SerializeField] private GameObject _bananaPrefab;

    [SerializeField] private BoxSettings _easyBoxSettings;
    [SerializeField] private BoxSettings _hardBoxSettings;
    [SerializeField] private BoxSpawningSettings _boxSpawnSettings;

    /// <summary>
    /// Boxes per unit of level length: 0.01 means about one box per 100 positions.
    /// </summary>
    [SerializeField] private float _boxSpawnLevelLengthFactor = 0.01f;
    [SerializeField] private AnimationCurve _boxBananaDifficultyCurve =
        new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));

    [SerializeField] private int _diamondStartLevel = 6;
    [SerializeField] private int _coinBoxStartLevel = 3;

    public GameObject CoinPrefab
    {
        get { return _coinPrefab; }
    }

    public BoxSettings EasyBoxSettings
    {
        get { return _easyBoxSettings; }
    }

    public BoxSettings HardBoxSettings
    {
        get { return _hardBoxSettings; }
    }

    public BoxSpawningSettings BoxSpawnSettings
    {
        get { return _boxSpawnSettings; }
    }

    public AnimationCurve BoxBananaDifficultyCurve
    {
        get { return _boxBananaDifficultyCurve; }
    }

    public AudioClip CoinCollectSound
    {
        get { return _coinCollectSound; }
    }

    public GameObject DiamondPrefab
    {
        get { return _diamondPrefab; }
    }

    public AudioClip DiamondCollectSound
    {
        get { return _diamondCollectSound; }
    }

    public void SpawnCoins(GameplayLayout gameplayLayout, SectionMap map, int levelLength)
    {
        // Subset of resultSections that is allowed to receive boxes.
        List<Section> blockerFillSections = new List<Section>();
        List<Section> resultSections = new List<Section>();
        for (int i = 0; i < map.Sections.Count; i++)
        {
            Section section = map.Sections[i];
            // Start and end sections never get collectibles. Sections without a free path point
            // are skipped because SpawnObjects needs at least one point to pick from.
            if (section is EndSection || section is StartSection)
            {
                continue;
            }

            List<Point> freePoints = section.GetFreePlayerPath();
            if (freePoints.Count == 0)
            {
                continue;
            }

            resultSections.Add(section);

            if (section is BlockerFillSection)
            {
                // Blocker-fill sections that end within 15 positions of the level end stay coin
                // and diamond candidates but are not used for boxes.
                if (section.LogicalStartPosition + section.Length > DifficultyManager.LevelLength - 15)
                {
                    continue;
                }

                Curve cur = THUtils.Singleton<MapManager>.Instance.CurveMap.GetCurveForLogicalPosition(section.LogicalStartPosition, true);
                Curve next = THUtils.Singleton<MapManager>.Instance.CurveMap.GetNextCurve(cur, true);
                // Example: a section from 200 with length 20 ends at 220. If the next curve starts
                // at 228, the gap of 8 is below 10 and the section gets no box.
                if (next != null && next.LogicalStartPosition - (section.LogicalStartPosition + section.Length) < 10)
                {
                    continue;
                }

                blockerFillSections.Add(section);
            }
        }

        // This only logs an error; spawning continues with whatever sections were found.
        if (resultSections.Count < 10)
        {
            Debug.LogError("Not enough available sections - wtf!");
        }

        // Example: a level length of 300 gives 60 coins. ScoreManager receives the requested
        // count, not the number actually placed.
        int coinAmount = Mathf.RoundToInt(levelLength*0.2f);
        if (THUtils.Singleton<MapManager>.Instance.Parameters.LevelNumber < 1)
        {
            coinAmount = 0;
        }
        THUtils.Singleton<ScoreManager>.Instance.SetMaxCoins(coinAmount);

        SpawnObjects<MapElementCoin>(gameplayLayout, map, coinAmount, _coinPrefab, _coinCollectSound, SpawnType.Coins, resultSections);

        // Example: a length of 300 gives floor(250 × 0.02) = 5, plus 1 from the diamond start
        // level, so 6 diamonds. Lengths of 100 or less give 0 before the bonus, and the clamp
        // stops negative values.
        int diamondAmount = Mathf.Clamp(Mathf.FloorToInt((levelLength - 50)*0.02f), 0, 100);

        if (THUtils.Singleton<MapManager>.Instance.Parameters.LevelNumber >= _diamondStartLevel)
        {
            diamondAmount += 1;
        }
        else
        {
            diamondAmount = 0;
        }

        SpawnObjects<MapElementDiamond>(gameplayLayout, map, diamondAmount, _diamondPrefab, _diamondCollectSound, SpawnType.Diamonds,
            resultSections);

        // Example: a length of 300 at the default factor gives 3 boxes, and none below
        // _coinBoxStartLevel.
        int boxAmount = Mathf.RoundToInt(levelLength*_boxSpawnLevelLengthFactor);
        if (THUtils.Singleton<MapManager>.Instance.Parameters.LevelNumber < _coinBoxStartLevel)
        {
            boxAmount = 0;
        }

        // Boxes draw only from the filtered blocker-fill sections. The callback gives each box its
        // banana prefab and coin sound before it is added to the layout.
        SpawnObjects<MapElementBox>(gameplayLayout, map, boxAmount, _boxPrefab, _boxCollectSound, SpawnType.Boxes,
            blockerFillSections, box =>
            {
                box.SetBananaPrefab(_bananaPrefab);
                box.SetCoinCollectSound(_coinCollectSound);
            }, true);
    }

    /// <summary>
    /// A negative overwriteAmount means a random count of 2–4, since the integer Random.Range
    /// excludes its upper bound. A count of 0 returns before any sound plays.
    /// </summary>
    public void SpawnCoin(Vector3 position, int overwriteAmount = -1)
    {
        int countToSpawn = Random.Range(2, 5);
        if (overwriteAmount >= 0)
        {
            countToSpawn = overwriteAmount;
        }

        if (countToSpawn <= 0)
        {
            return;
        }

        int count = 0;
        // Map point of the origin, used both to find the starting logical row and as the point the
        // coins animate from.
        Point start = MapManager.GetMapPos(position);

        int logicalPosition = THUtils.Singleton<MapManager>.Instance.CurveMap.GetLogicalPositionForStreetWorldPos(start);
        List<Unitilities.Tuples.Tuple<Point, SectionDirection>> availablePoints = new List<Unitilities.Tuples.Tuple<Point, SectionDirection>>();
        CoinSpawner spawner = THUtils.Singleton<CoinSpawner>.Instance;

        // The collect sound plays once, before placement, even if no free tile is found.
        THUtils.Singleton<AudioManager>.Instance.PlayEffect(spawner.CoinCollectSound, -1);

        // Scans rows from 2 to 4 positions ahead. If nothing is free, it keeps going until it
        // finds a point, but the check below stops it at 14 ahead.
        for (int i = logicalPosition + 2;
            i < logicalPosition + 5 || availablePoints.Count == 0;
            i++)
        {
            if (i >= logicalPosition + 15)
            {
                break;
            }

            Section section = THUtils.Singleton<MapManager>.Instance.SectionMap.GetSectionForLogicalPosition(i);
            if (section == null)
            {
                continue;
            }
            
            // Columns run from -width/2 up to width/2 - 1. For example, a width of 4 covers -2,
            // -1, 0 and 1.
            for (int x = -section.StreetWidth / 2; x < section.StreetWidth / 2; x++)
            {
                int y = i - section.LogicalStartPosition;
                Point rel = new Point(x, y);
                Point p = section.GetWorldPosition(rel);
                if (THUtils.Singleton<MapManager>.Instance.IsFree(p))
                {
                    availablePoints.Add(new Unitilities.Tuples.Tuple<Point, SectionDirection>(p, section.SectionDirection));
                }
            }
        }

        Debug.Log("PowerupKill, coin amount we want to spawn: " + countToSpawn + " - available points count: " +
                  availablePoints.Count);

        bool spawnedDiamond = false;
        // Stops when the wanted count is placed or the free points run out.
        while (countToSpawn > 0 && count < 100 && availablePoints.Count > 0)
        {
            Unitilities.Tuples.Tuple<Point, SectionDirection> point = ProceduralToolkit.RandomE.GetRandom(availablePoints);
            countToSpawn--;
            count = 0;

            // Each pick has a 10% chance of being a diamond until one diamond is placed; after
            // that, every pick is a coin.
            if (spawnedDiamond || Random.value <= 0.9f)
            {
                {
                    MapElementCoin coin = new MapElementCoin();
                    coin.SetPrefab(spawner.CoinPrefab, spawner.CoinCollectSound, point.second);
                    coin.AnimateFrom(start);

                    // The logical position is looked up for the target tile, not for the origin.
                    THUtils.Singleton<MapManager>.Instance.AddElement(coin, point.first,
                        CurveMap.Instance.GetLogicalPositionForStreetWorldPos(point.first));
                    THUtils.Singleton<MapManager>.Instance.CollisionManualEnter(coin, point.first);
                }
            }
            else
            {
                spawnedDiamond = true;
                {
                    MapElementDiamond diamond = new MapElementDiamond();
                    diamond.SetPrefab(spawner._diamondPrefab, spawner._diamondCollectSound, point.second);
                    diamond.AnimateFrom(start);

                    THUtils.Singleton<MapManager>.Instance.AddElement(diamond, point.first,
                        CurveMap.Instance.GetLogicalPositionForStreetWorldPos(point.first));
                    THUtils.Singleton<MapManager>.Instance.CollisionManualEnter(diamond, point.first);
                }
            }
            
            // Removing the used point keeps two elements from landing on the same tile.
            availablePoints.Remove(point);
        }
    }

    /// <summary>
    /// Places up to amount elements of type T on random free path points of the given sections.
    /// count tracks consecutive failed attempts and resets on every success, so 100 misses in a row
    /// end the loop early.
    /// </summary>
    private void SpawnObjects<T>(GameplayLayout gameplayLayout, SectionMap map, int amount, GameObject prefab,
        AudioClip collectionSound, SpawnType type, List<Section> availableSections, Action<T> onObjectSpawned = null,
        bool onlyBlockerFill = false) where T : MapElement, ICollisionObject, IPrefabSpawnable, new()
    {
        Debug.Log("Spawning " + type + ", Amount: " + amount);
        int placed = 0;
        int count = 0;
        int lastPosition = int.MinValue;
        while (placed < amount && count < 100)
        {
            Section randomSection = ProceduralToolkit.RandomE.GetRandom(availableSections);
            // A picked end section counts as a failed attempt.
            if (randomSection is EndSection)
            {
                count++;
                continue;
            }

            List<Point> freePoints = randomSection.GetFreePlayerPath();
            Point random = ProceduralToolkit.RandomE.GetRandom(freePoints);
            Point worldPoint = randomSection.GetWorldPosition(random);

            int logicalPosition =
                THUtils.Singleton<MapManager>.Instance.CurveMap.GetLogicalPositionForStreetWorldPos(worldPoint);

            // Boxes are rejected within 25 logical positions of the last accepted candidate
            // position.
            if (type == SpawnType.Boxes && Mathf.Abs(logicalPosition - lastPosition) <= 25)
            {
                //dont spawn boxes next to eachother
                count++;
                continue;
            }

            // Updated before the tile check, so a candidate rejected below still moves the
            // reference point for box spacing.
            lastPosition = logicalPosition;

            Curve curve = THUtils.Singleton<MapManager>.Instance.CurveMap.GetCurveForLogicalPosition(logicalPosition, true);
            MapElement element = gameplayLayout.GetElementAt(worldPoint);
            // The tile must exist, be walkable on top, and carry no collision objects or
            // modifiers.
            if (element != null && element.TopMost.IsWalkable && element.CollisionObjectsOnMe.Count == 0 &&
                element.ModifierCount == 0)
            {
                T spawnable = new T();
                spawnable.SetPrefab(prefab, collectionSound, curve.Direction);

                if (onObjectSpawned != null)
                {
                    onObjectSpawned(spawnable);
                }

                // The logical position passed here is the section start plus the point's row, not
                // the curve-map value computed above.
                gameplayLayout.AddElement(spawnable, worldPoint, randomSection.LogicalStartPosition + random.Y, true,
                    true);
                element.CollisionObjectEnter(spawnable);
                placed++;
                count = 0;
            }
            else
            {
                count++;
            }
        }

        // Reached only when the failure limit ended the loop before amount elements were placed.
        if (count >= 100)
        {
            Debug.LogError("Could not find enough free walkable tiles for " + type + ", could only spawn " + placed + "/" +
                           amount + "!");
        }
    }

    /// <summary>
    /// Used in log messages and to turn on box spacing in SpawnObjects.
    /// </summary>
    private enum SpawnType
    {
        Coins,
        Diamonds,
        Boxes
    }
}
