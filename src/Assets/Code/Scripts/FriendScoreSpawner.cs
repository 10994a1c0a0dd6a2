/*
 * Places friend score markers on the current level at the positions friends reached. Friend values
 * are treated as cumulative distances across levels. SpawnFriends sums the lengths of earlier
 * levels into an offset, keeps only friends whose value falls within this level, and turns each
 * into a zero-based logical position. Bridge starts registered through RegisterBridgePosition
 * before spawning cause markers within four positions of a bridge to be created reversed. In debug
 * mode, inspector positions replace the friend list.
 */
using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual;
using AdvancedInspector;
using UnityEngine;

public class FriendScoreSpawner : THUtils.Singleton<FriendScoreSpawner>
{
    [SerializeField] private GameObject _friendScoreDisplayPrefab;

    private List<int> _bridgePositions;

    [SerializeField] private List<int> _debugFriendPositions;

    public void SpawnFriends(int levelNumber, GameplayLayout gameplayLayout, SectionMap sectionMap)
    {
        // The level-0 skip reads MapManager's parameters, not the levelNumber argument.
        if (THUtils.Singleton<MapManager>.Instance.Parameters.LevelNumber == 0) {
            return;
        }
        int offset = 0;
        int actualMax = 0;
        for (int i = 0; i < levelNumber; i++)
        {
            offset += DifficultyManager.GetLevelLengthForLevel(i);
        }

        // Example: level lengths 100, 150 and 200 for levels 0–2 with levelNumber 2 give offset
        // 250 and actualMax 450.
        actualMax = offset + DifficultyManager.GetLevelLengthForLevel(levelNumber);

        Dictionary<Friend, uint> dictToUse;
        if (PlayerInventory.DebugStartWithoutMenu)
        {
            dictToUse = new Dictionary<Friend, uint>();
            foreach (int pos in _debugFriendPositions)
            {
                // Debug positions are relative to the level, so the offset is added to make them
                // pass the range check below.
                dictToUse.Add(new Friend(null, "DebugFriend", (uint) (pos + offset)), (uint)(pos + offset));
            }
        }
        else
        {
            dictToUse = THUtils.Singleton<FacebookHandler>.Instance.Friends;
        }

        foreach (KeyValuePair<Friend, uint> friend in dictToUse)
        {
            // Example: with offset 250, a value of 251 maps to position 0 and 450 maps to 199,
            // while 250 belongs to the previous level.
            if (friend.Value > offset && friend.Value <= actualMax)
            {
                int position = (int)(friend.Value - offset) - 1;
                bool reverse = IsLogicalPositionOnBridge(position);
                
                Section s = sectionMap.GetSectionForLogicalPosition(position);
                // The marker sits in the center column (x = 0) of the section row for that
                // position.
                Point worldPoint = s.GetWorldPosition(new Point(0, position - s.LogicalStartPosition));
                MapElementFriendScore friendScore = new MapElementFriendScore(reverse);
                friendScore.SetPrefab(_friendScoreDisplayPrefab, s.CurrentCurve.Direction, friend.Key.Avatar,(int)friend.Key.Score);

                gameplayLayout.AddElementDistanceFunctionsOnly(friendScore, worldPoint, position, true, true);
            }
        }
    }

    private bool IsLogicalPositionOnBridge(int logicalPosition)
    {
        if (_bridgePositions == null)
        {
            return false;
        }

        foreach (var position in _bridgePositions)
        {
            // A position counts as on a bridge if it is 0–3 positions after a registered bridge
            // start.
            if (logicalPosition - position >= 0 && logicalPosition - position < 4)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The list is created on first registration. Registrations affect only SpawnFriends calls made
    /// afterwards.
    /// </summary>
    public void RegisterBridgePosition(int logicalBridgePosition)
    {
        if (_bridgePositions == null)
        {
            _bridgePositions = new List<int>();
        }

        _bridgePositions.Add(logicalBridgePosition);
    }
}
