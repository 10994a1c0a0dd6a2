/*
 * A singleton debug panel that exposes inspector buttons in two tabs. One tab adds normal or
 * tutorial boxes, resets the slots, shows the live box list, and saves. The other tab runs the
 * per-distance reward check as if a level had finished.
 */
using System.Collections.Generic;
using _WildCity;
using AdvancedInspector;
using THUtils;
using UnityEngine;

namespace _WildCity.Rewards
{
    public class RewardBoxDebugMenu : SingletonAutoInstance<RewardBoxDebugMenu>
    {
        #region EmulateLevelFinished

        private enum TabEnum
        {
            Slots,
            SimulateLevelFinished
        }

        [Inspect, Tab(TabEnum.SimulateLevelFinished)]
        private int _levelIndex;

        [Inspect, Tab(TabEnum.SimulateLevelFinished)]
        private int _distanceTraveled = 100;

        [Inspect, Tab(TabEnum.SimulateLevelFinished)]
        public void EmulateLevelFinished()
        {
            // Runs the reward check for the chosen level and distance, with true as the third
            // argument.
            PerDistanceBoxes.CheckRewardBox(_levelIndex, _distanceTraveled, true);
        }

        #endregion

        [Inspect, Tab(TabEnum.Slots)]
        public void AddBox()
        {
            RewardBoxesInventory.Instance.AddBoxToInventory(CreateRandomBox());
        }

        [Inspect, Tab(TabEnum.Slots)]
        private void AddTutorialBox()
        {
            RewardBoxesInventory.Instance.AddBoxToInventory(CreateTutorialBox());
        }

        private RewardBox CreateTutorialBox()
        {
            return RewardBoxFactory.CreateTutorialBox("Box1");
        }

        private static RewardBox CreateRandomBox()
        {
            return RewardBoxFactory.CreateGenericRewardBox(string.Format("Normal"));
        }


        [Inspect, Tab(TabEnum.Slots)]
        private static void ClearInventory()
        {
            // Resets the inventory to four empty slots without saving. Press Save to persist the
            // reset. `RewardBoxButton` indexes this list directly, so each button's `_index` must
            // stay below 4.
            RewardBoxesInventory.Instance.RewardBoxes.Clear();
            for (int i = 0; i < 4; i++)
            {
                RewardBoxesInventory.Instance.RewardBoxes.Add(RewardBox.Empty);
            }
        }

        [Inspect, Tab(TabEnum.Slots)]
        private List<RewardBox> Boxes
        {
            get { return RewardBoxesInventory.Instance.RewardBoxes; }
        }

        [Inspect, Tab(TabEnum.Slots)]
        private void Save()
        {
            RewardBoxesInventory.Instance.Save();
        }
    }
}
