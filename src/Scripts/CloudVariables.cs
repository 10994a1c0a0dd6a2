/*
 * Typed static properties over DataManager. Each getter reads the value stored under a key spelled
 * like the property, passing a fixed default for a missing value, and each setter writes under the
 * same key. Nothing is cached here, so every get and set goes to DataManager.
 */
using System;
using Trollpants.CloudOnce.Internal;

namespace Trollpants.CloudOnce
{
	/// <summary>
	/// The key strings are what values are stored and read under. Renaming a property is harmless,
	/// but changing its key string reads a different entry and leaves the old value behind.
	/// </summary>
	public static class CloudVariables
	{
		public static string ItemsInventory
		{
			// The string properties pass string.Empty as their default, not null.
			get { return DataManager.GetValue("ItemsInventory", string.Empty); }
			set { DataManager.SetValue("ItemsInventory", value); }
		}

		public static string RewardBoxInventory
		{
			get { return DataManager.GetValue("RewardBoxInventory", string.Empty); }
			set { DataManager.SetValue("RewardBoxInventory", value); }
		}

		public static string TutorialsDone
		{
			get { return DataManager.GetValue("TutorialsDone", string.Empty); }
			set { DataManager.SetValue("TutorialsDone", value); }
		}

		public static string LevelStars
		{
			get { return DataManager.GetValue("LevelStars", string.Empty); }
			set { DataManager.SetValue("LevelStars", value); }
		}

		public static string UniqueID
		{
			get { return DataManager.GetValue("UniqueID", string.Empty); }
			set { DataManager.SetValue("UniqueID", value); }
		}

		public static int LevelReached
		{
			// LevelReached alone among the ints defaults to -1 rather than 0, so a missing entry
			// can be told apart from a stored level 0.
			get { return DataManager.GetValue("LevelReached", -1); }
			set { DataManager.SetValue("LevelReached", value); }
		}

		public static int SelectedPlayerAnimal
		{
			get { return DataManager.GetValue("SelectedPlayerAnimal", 0); }
			set { DataManager.SetValue("SelectedPlayerAnimal", value); }
		}

		public static int DistanceSinceLastRewardBox
		{
			get { return DataManager.GetValue("DistanceSinceLastRewardBox", 0); }
			set { DataManager.SetValue("DistanceSinceLastRewardBox", value); }
		}

		public static int RewardBoxIndex
		{
			get { return DataManager.GetValue("RewardBoxIndex", 0); }
			set { DataManager.SetValue("RewardBoxIndex", value); }
		}

		public static int TutorialBoxIndex
		{
			get { return DataManager.GetValue("TutorialBoxIndex", 0); }
			set { DataManager.SetValue("TutorialBoxIndex", value); }
		}

		public static int LastAreaRewadBoxLevel
		{
			get { return DataManager.GetValue("LastAreaRewadBoxLevel", 0); }
			set { DataManager.SetValue("LastAreaRewadBoxLevel", value); }
		}

		public static int GameStartCount
		{
			get { return DataManager.GetValue("GameStartCount", 0); }
			set { DataManager.SetValue("GameStartCount", value); }
		}

		public static int PowerupsUsed
		{
			get { return DataManager.GetValue("PowerupsUsed", 0); }
			set { DataManager.SetValue("PowerupsUsed", value); }
		}

		public static int PowerupBoxesOpened
		{
			get { return DataManager.GetValue("PowerupBoxesOpened", 0); }
			set { DataManager.SetValue("PowerupBoxesOpened", value); }
		}

		public static int TotalPlayerDistance
		{
			get { return DataManager.GetValue("TotalPlayerDistance", 0); }
			set { DataManager.SetValue("TotalPlayerDistance", value); }
		}

		public static bool RewardBoxListFinished
		{
			get { return DataManager.GetValue("RewardBoxListFinished", false); }
			set { DataManager.SetValue("RewardBoxListFinished", value); }
		}

		public static bool AllowNotifications
		{
			// AllowNotifications is the only bool defaulting to true; the other two start false.
			get { return DataManager.GetValue("AllowNotifications", true); }
			set { DataManager.SetValue("AllowNotifications", value); }
		}

		public static bool FacebookConnectDone
		{
			get { return DataManager.GetValue("FacebookConnectDone", false); }
			set { DataManager.SetValue("FacebookConnectDone", value); }
		}

		public static float DynamicDifficultyMultiplier
		{
			// The default of 1f is the neutral factor: a value multiplied by it stays unchanged
			// until another multiplier is stored.
			get { return DataManager.GetValue("DynamicDifficultyMultiplier", 1f); }
			set { DataManager.SetValue("DynamicDifficultyMultiplier", value); }
		}

		public static uint Highscore
		{
			// The 0u literal makes the default a uint, matching the property's type; Highscore is
			// the only unsigned value here.
			get { return DataManager.GetValue("Highscore", 0u); }
			set { DataManager.SetValue("Highscore", value); }
		}

		public static DateTime FreeBoxAvailable
		{
			// DateTime.MinValue, the default of all four DateTime properties, is earlier than any
			// other DateTime, so a missing entry compares as already past against the current
			// time.
			get { return DataManager.GetValue("FreeBoxAvailable", DateTime.MinValue); }
			set { DataManager.SetValue("FreeBoxAvailable", value); }
		}

		public static DateTime FreeLifesAvailable
		{
			get { return DataManager.GetValue("FreeLifesAvailable", DateTime.MinValue); }
			set { DataManager.SetValue("FreeLifesAvailable", value); }
		}

		public static DateTime PowerupBoxAvailable
		{
			get { return DataManager.GetValue("PowerupBoxAvailable", DateTime.MinValue); }
			set { DataManager.SetValue("PowerupBoxAvailable", value); }
		}

		public static DateTime SlotmachineAdSpinAvailable
		{
			get { return DataManager.GetValue("SlotmachineAdSpinAvailable", DateTime.MinValue); }
			set { DataManager.SetValue("SlotmachineAdSpinAvailable", value); }
		}
	}
}
