/*
 * Checks that progress, settings, the leaderboard and reminders follow from what the player does.
 * Each test saves a starting state with StartInMenu, then drives the game through text commands
 * such as "click", "wait" and "quit". It checks the result either after Restart, which starts a
 * new process on the same data folder so only what was saved survives, or after Host.Pause(true),
 * which is when reminders get scheduled. StartInMenu must run first in each test, because it sets
 * and saves the cloud variables before StartGame loads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _WildCity;
using _WildCity.Data;
using _WildCity.Rewards;
using _WildCity.Scripts.UI.ButtonControllers;
using SmartLocalization;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WildCity.Play;
using Xunit;

namespace WildCity.Tests
{
	public class SaveAndSettingsTests : GameTest
	{
		/// <summary>A save whose player has finished levels 1 to 3: the game starts in the menu.</summary>
		void StartInMenu(uint highscore = 0)
		{
			CloudVariables.LevelReached = 2;
			CloudVariables.Highscore = highscore;
			// Saved before StartGame, so the game loads this state as it starts rather than
			// overwriting it.
			Cloud.Storage.Save();
			StartGame();
		}

		/// <summary>The player closes the app (paused, then quit) and starts it again on the same data folder.</summary>
		void Restart()
		{
			Run("quit");
			NewProcess();
			StartGame();
		}

		/// <summary>
		/// Ids are sorted so the assertions can compare against fixed ascending arrays whatever
		/// order the game scheduled them in.
		/// </summary>
		static List<int> Reminders()
		{
			return UTNotifications.Manager.Instance.Scheduled.Select(n => n.Id).OrderBy(id => id).ToList();
		}

		[Fact]
		public void ProgressIsTheSameAfterARestart()
		{
			StartInMenu();
			PlayerInventory.AddCoins(700, false);
			PlayerInventory.AddLifes(3, "test");
			PlayerInventory.AddAnimal(AnimalType.Panda, 3);
			PlayerInventory.AddPowerup(PowerupType.Shield, 2);
			RewardBoxesInventory.Instance.AddBoxToInventory(RewardBoxFactory.CreateGenericRewardBox("Normal"));
			RewardBoxesInventory.Instance.SelectBox(0);
			// written a second after the first save was asked for
			Run("wait 2");
			// saved again within the 5 seconds of the last save: written when the game is paused
			TutorialManager.Instance.SetDone(TutorialManager.TutorialType.ShopFirstOpen);
			CloudVariables.LevelReached = 3;
			CloudManager.Instance.Save();

			Restart();

			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.Equal(700, PlayerInventory.Coins);
			Assert.Equal(3, PlayerInventory.Lifes);
			// AddAnimal's second argument ends up as the amount (3), while the level stays 1.
			Assert.Equal(1, PlayerInventory.GetAnimalInfo(AnimalType.Panda).Level);
			Assert.Equal(3, PlayerInventory.GetAnimalInfo(AnimalType.Panda).Amount);
			Assert.Equal(2, PlayerInventory.GetPowerupInfo(PowerupType.Shield).Amount);
			RewardBox box = RewardBoxesInventory.Instance.RewardBoxes[0];
			Assert.Equal(Google2u.GSBoxConfig.rowIds.Normal, box.BoxType);
			Assert.True(box.IsUnlocking);
			Assert.Equal(0, RewardBoxesInventory.Instance.SelectedBoxIndex);
			Assert.True(TutorialManager.Instance.IsDone(TutorialManager.TutorialType.ShopFirstOpen));
			Assert.Equal(3, CloudVariables.LevelReached);
			// Two starts: the one in StartInMenu and the one in Restart.
			Assert.Equal(2, CloudVariables.GameStartCount);
		}

		[Fact]
		public void SettingsAreKeptAndAppliedAfterARestart()
		{
			StartInMenu();
			Run("click Settings");
			// Two clicks leave quality at High, as the check after the restart shows; one more
			// click in the settings wraps it to Low.
			Run("click Quality");
			Run("click Quality");
			Run("click Sound");
			Run("click Music");
			Run("click Notifications");
			Assert.NotNull(Commands.FindPressable("English"));
			Run("click Deutsch");
			// The slider is set directly, with no command; after the restart the value shows up as
			// the listener volume, 0.25.
			UnityEngine.Object.FindObjectOfType<VolumeSlider>().GetComponent<Slider>().value = 0.25f;

			Restart();

			Assert.Equal(QualityManager.QualityLevel.High, QualityManager.CurrentQualityLevel);
			Assert.Equal("de", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
			Assert.False(GameSettings.Instance.SFXEnabled);
			Assert.False(GameSettings.Instance.MusicEnabled);
			Assert.False(GameSettings.Instance.AllowNotifications);
			Assert.Equal(0.25f, AudioListener.volume);
			// With notifications turned off, pausing schedules no reminders at all.
			Host.Pause(true);
			Assert.Empty(Reminders());

			// High wraps round to Low, in the language chosen
			Run("click Settings");
			Run("click Quality");
			Assert.Equal(QualityManager.QualityLevel.Low, QualityManager.CurrentQualityLevel);
			Assert.Equal("Niedrig", UnityEngine.Object.FindObjectOfType<QualitySettingsButton>().GetComponentInChildren<Text>().text);
		}

		[Fact]
		public void LeaderboardMergesTheNpcsAndTheLevelShowsTheNextFriendToBeat()
		{
			StartInMenu(100);
			Run("click Leaderboard");
			Assert.Equal(
				new[] { "Zookeeper Joe:1500", "Lisa:1200", "Max:950", "Anna:800", "Tom:600", "Mia:450", "Ben:300", "Emma:150", "Your Score:100", "Paul:50" },
				FacebookHandler.Instance.Friends.Select(f => f.Key.Name + ":" + f.Value));

			// the first login pays the connect reward and posts the highscore, a second one pays nothing
			Run("click FacebookLogin");
			// The coin total of 1000 is checked again after the Facebook button in the settings is
			// clicked twice, to show that a second login pays nothing more.
			Assert.Equal(1000, PlayerInventory.Coins);
			Assert.Contains("Player:100", FacebookHandler.Instance.Friends.Select(f => f.Key.Name + ":" + f.Value));
			Run("click Settings");
			Run("click Facebook");
			Run("click Facebook");
			Run("click SettingsClose");
			Assert.Equal(1000, PlayerInventory.Coins);

			Run("click Home");
			Run("click Play");
			Run("wait 2");
			int total = ScoreManager.Instance.ScoreTotal;
			// This range keeps Emma (150) as the next friend to beat, so the gap reads 150 minus
			// the total; for example, a total of 120 shows "30".
			Assert.InRange(total, 101, 149);
			ShowNextFriend next = UnityEngine.Object.FindObjectOfType<ShowNextFriend>();
			Text gap = next.transform.Find("Score").GetComponent<Text>();
			Assert.Equal((150 - total).ToString(), gap.text);
			// Emma's score reached: Ben's (300) is the next to beat
			ScoreManager.Instance.AddScore(150 - total);
			// Ben's 300 minus the new total of 150 gives 150.
			Assert.Equal("150", gap.text);
			// Only one in-game friend marker exists, and its score text reads "150".
			Assert.Equal(new[] { "150" }, UnityEngine.Object.FindObjectsOfType<_WildCity.Map.FriendScoreDisplayIngame>()
				.Select(mark => mark.transform.Find("Score").GetComponent<Text>().text));
		}

		[Fact]
		public void RemindersAreScheduledAgainWhenTheGameIsPaused()
		{
			StartInMenu();
			Host.Pause(true);
			// the free box waits; three more levels to the next area box
			Assert.Equal(new[] { 4, 7 }, Reminders());
			Assert.Equal("Only 3 more levels to the next reward box!", UTNotifications.Manager.Instance.Scheduled.Single(n => n.Id == 7).Text);
			Host.Pause(false);

			Run("click Play");
			CloudVariables.FreeBoxAvailable = DateTime.Now.AddHours(1);
			CloudVariables.PowerupsUsed = 20;
			PlayerInventory.AddCoins(500, false);
			PlayerInventory.AddAnimal(AnimalType.Tiger, 4);
			DateTime rested = DateTime.Now.AddMinutes(30);
			PlayerInventory.GetAnimalInfo(AnimalType.Tiger).StaminaCooldownFinishTime = rested;
			RewardBoxesInventory.Instance.AddBoxToInventory(RewardBoxFactory.CreateGenericRewardBox("Normal"));
			Host.Pause(true);
			Assert.Equal("Ingame", SceneManager.GetActiveScene().name);
			// Each change since the last pause adds reminders: the later free box, the powerups
			// used, the coins, the resting tiger and the waiting box together give 2, 3, 5 and 6,
			// while 7 stays.
			Assert.Equal(new[] { 2, 3, 5, 6, 7 }, Reminders());
			// The tiger's rest reminder fires exactly when its stamina cooldown ends.
			Assert.Equal(rested, UTNotifications.Manager.Instance.Scheduled.Single(n => n.Id == 5).Time);
			Host.Pause(false);

			// a box unlocking: its own reminder, none for boxes waiting
			RewardBoxesInventory.Instance.SelectBox(0);
			Host.Pause(true);
			// Compared with the last pause, 2 is gone and 1 appears, while 3, 5, 6 and 7 are
			// unchanged.
			Assert.Equal(new[] { 1, 3, 5, 6, 7 }, Reminders());
		}
	}
}
