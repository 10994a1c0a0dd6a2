/*
 * Decides which reward box, if any, a run earns, keeping all progress in CloudVariables and saving
 * through CloudManager after each change. Distance is banked only while the inventory has room.
 * Until every tutorial row has been handed out, boxes come from the tutorial config and only on a
 * finished level. After that, CheckNormalRewardBox first grants level-based area boxes, which it
 * adds to the inventory itself and does not return. It then grants at most one box from a looping
 * list of distance thresholds, which CheckRewardBox adds to the inventory and whose type it
 * returns.
 */
using System.Collections.Generic;
using Google2u;
using Trollpants.CloudOnce;
using THUtils;
using UnityEngine;
using _WildCity.Data;

namespace _WildCity.Rewards
{
	public static class PerDistanceBoxes
	{
        /// <summary>
        /// Rechecks available boxes to reward.
        /// </summary>
        public static GSBoxConfig.rowIds? CheckRewardBox(int levelIndex, int newDistance, bool islevelFinished)
        {
			//Base distance needs to be reset regardless, fills up on this as the last box moves up.
			if (!RewardBoxesInventory.Instance.IsFull)
			{
				// Distance is only added while the inventory has room, so runs made with a full
				// inventory do not count toward the next distance box.
				CloudVariables.DistanceSinceLastRewardBox += newDistance;
				CloudManager.Instance.Save();
			}

			RewardBox box = null;
			// The tutorial phase lasts while TutorialBoxIndex is below the tutorial row count. In
			// that phase an unfinished level yields no box at all, and distance boxes are not
			// checked.
			if (CloudVariables.TutorialBoxIndex < GSTutorialBoxConfig.Instance.Rows.Count)
			{
				if (islevelFinished)
				{
					box = CheckTutorialRewardBox(levelIndex);
				}
			}
			else
			{
				box = CheckNormalRewardBox(levelIndex, islevelFinished);
			}

			if (box == null)
			{
				return null;
			}

			// Only the box returned by the helpers is stored and reported here; area boxes were
			// already stored inside CheckNormalRewardBox.
			RewardBoxesInventory.Instance.AddBoxToInventory(box);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("box:stored:" + box.BoxType, 1);

			return box.BoxType;
        }

		private static RewardBox CheckNormalRewardBox(int levelIndex, bool islevelFinished)
		{
			if (islevelFinished)
			{
				// The period is the last area row's unlock level plus one. With a last row of 9
				// and levelIndex 23, 23 % 10 = 3, so the row whose unlock level is 4 matches.
				// Setting LastAreaRewadBoxLevel to levelIndex stops a second row, or a second
				// call, from granting another area box for the same level.
				for (int i = 0; i < GSAreaBoxConfig.Instance.Rows.Count; i++)
				{
					List<GSAreaBoxConfigRow> areaRows = GSAreaBoxConfig.Instance.Rows;
					GSAreaBoxConfigRow row = areaRows[i];
					//Hardcoded rewards based on levels
					int tmpModLevel = levelIndex % (areaRows[areaRows.Count - 1]._UnlockAfterLevel + 1); //loops from 0 to UnlockAfterLevel -1
					if (tmpModLevel == row._UnlockAfterLevel - 1
					    && CloudVariables.LastAreaRewadBoxLevel < levelIndex)
					{
						// An open time of 0 means TimeRemaining drops to zero or below as soon as
						// the box starts unlocking.
						RewardBox tmpBox = RewardBoxFactory.CreateGenericRewardBox(row._BoxType, 0, true);
						tmpBox.TotalOpenTime = 0;
						CloudVariables.LastAreaRewadBoxLevel = levelIndex;
						RewardBoxesInventory.Instance.AddBoxToInventory(tmpBox);
						GameAnalyticsSDK.GameAnalytics.NewDesignEvent("box:stored:" + tmpBox.BoxType, 1);
						CloudManager.Instance.Save();
					}
				}
			}

			// This check follows the area loop, so area boxes are added before inventory space is
			// considered.
			if (RewardBoxesInventory.Instance.IsFull)
			{
				return null;
			}

			//Distance based rewards
            GSDistanceConfigRow distanceRow = GSDistanceConfig.Instance.Rows[CloudVariables.RewardBoxIndex];
			// The comparison is strict: with a threshold of 500, an accumulated 500 gives nothing
			// and 501 gives a box.
			if (CloudVariables.DistanceSinceLastRewardBox > distanceRow._UnlockAfterDistance)
			{
				// The row's override unlock time is used only on the first pass through the list;
				// once the list has wrapped, 0 is passed instead.
				RewardBox box = RewardBoxFactory.CreateGenericRewardBox(distanceRow._BoxType,
					CloudVariables.RewardBoxListFinished? 0 : distanceRow._OverrideUnlockTime, true);

				CloudVariables.RewardBoxIndex++;
				// The index wraps to 0 after the last row, and the finished flag stays set from
				// then on.
				if (CloudVariables.RewardBoxIndex >= GSDistanceConfig.Instance.Rows.Count)
				{
					CloudVariables.RewardBoxIndex = 0;
					CloudVariables.RewardBoxListFinished = true;
				}
				CloudVariables.DistanceSinceLastRewardBox = 0;
				CloudManager.Instance.Save();

				return box;
			}

			return null;
		}

		public static int DistanceToNextBox()
		{
			if (CloudVariables.TutorialBoxIndex < GSTutorialBoxConfig.Instance.Rows.Count)
			{
				// During the tutorial no distance box is pending, so the largest int is returned.
				return int.MaxValue;
			}

			GSDistanceConfigRow row = GSDistanceConfig.Instance.Rows[CloudVariables.RewardBoxIndex];

			// This can be negative, e.g. a threshold of 500 against 520 banked gives -20.
			int distanceLeft = row._UnlockAfterDistance - CloudVariables.DistanceSinceLastRewardBox;
			return distanceLeft;
		}

		private static RewardBox CheckTutorialRewardBox(int levelIndex)
		{
			int tutorialBoxIndex = CloudVariables.TutorialBoxIndex;

			// The current tutorial row unlocks at or after its level, so a player already past
			// that level gets it on the next finished level.
			if (GSTutorialBoxConfig.Instance.Rows[tutorialBoxIndex]._UnlockAfterLevel <= levelIndex)
			{
				RewardBox box = RewardBoxFactory.CreateTutorialBox(GSTutorialBoxConfig.Instance.rowNames[CloudVariables.TutorialBoxIndex]);
				CloudVariables.TutorialBoxIndex++;
				// Resetting here makes the first distance box count only distance run after the
				// last tutorial box.
				CloudVariables.DistanceSinceLastRewardBox = 0;
				CloudManager.Instance.Save();

				return box;
			}
			else
			{
				return null;
			}
		}
	}
}
