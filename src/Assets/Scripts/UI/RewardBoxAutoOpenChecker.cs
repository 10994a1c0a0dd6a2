/*
 * On start, opens the inventory's stored auto-open box if it is set, not empty and the last level
 * was not won; once opened, the callback clears it and saves.
 */
using UnityEngine;
using _WildCity.Rewards;

public class RewardBoxAutoOpenChecker : MonoBehaviour
{
	void Start()
	{

		if (RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu != null && !RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu.IsEmptyBox && !LevelSelectionMenu.WonLastLevel)
			RewardBoxesInventory.Instance.OpenBox(RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu, true, -1, () =>
			{
				RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu = null;
				RewardBoxesInventory.Instance.Save();
			});

	}
}
