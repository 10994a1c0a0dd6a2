/*
 * Drives the menu scene through hand-written save files and simulated clicks and swipes, and
 * checks which levels the map opens, which tab shows, and which tutorial hands and reminders
 * appear. Most tests begin with StartWithSave, which writes CloudOnce.json into the data folder
 * before StartGame loads it, so the save has to exist before the game starts. Tests that change
 * the inventory or the tutorials after the start then call ReloadMenu, so the menu is built again
 * from that state. Menus and Commands.TutorialShown report what is on screen as text, which the
 * assertions match whole or by substring.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using _WildCity;
using _WildCity.Data;
using _WildCity.Map;
using _WildCity.Rewards;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WildCity.Play;
using Xunit;
using Tutorial = TutorialManager.TutorialType;

namespace WildCity.Tests
{
	public class MapAndTutorialTests : GameTest
	{
		// A save with the last finished level, the highscore and the tutorials already done.
		void StartWithSave(int levelReached, int highscore, params Tutorial[] done)
		{
			// The done tutorials are written as their own JSON object holding an array of the enum
			// values as ints; the save keeps that object as a Base64 string, not as nested JSON.
			string tutorials = "{\"TutorialsDone\":[" + string.Join(",", done.Select(t => (int)t)) + "]}";
			// LevelReached is the last finished level counted from zero: in the first test, 2 goes
			// with levels 1-3 finished and the map selecting the fourth.
			File.WriteAllText(Path.Combine(DataPath, "CloudOnce.json"), "{\"LevelReached\":" + levelReached + ",\"Highscore\":" + highscore
				+ ",\"TutorialsDone\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(tutorials)) + "\"}");
			// The game is started only after the file is written, so this save is the one it
			// reads.
			StartGame();
		}

		/// <summary>
		/// Loads the menu scene again, then gives it a second to run, so boxes, animals, coins or
		/// tutorial state added after the start show up in the rebuilt menu.
		/// </summary>
		static void ReloadMenu()
		{
			SceneManager.LoadScene("Menu");
			Run("wait 1");
		}

		/// <summary>
		/// Takes the number shown on the button, which is one higher than LevelNumber: clicking
		/// Level2 selects LevelNumber 1.
		/// </summary>
		static bool Open(int shownNumber)
		{
			return MenuScene.Find("Level" + shownNumber).GetComponent<Button>().interactable;
		}

		/// <summary>
		/// Joins the shown menus with commas, so one substring check can match a popup's name
		/// together with the start of its text.
		/// </summary>
		static string Menus()
		{
			return string.Join(",", Commands.MenusShown());
		}

		[Fact]
		public void MapOpensLevelsUpToTheNextOnePlacesChestsAndFriendsAndPlayStartsTheChosenLevel()
		{
			// levels 1-3 finished; the highscore 120 lies within level 3 (the first three levels are 45, 48 and 51 long)
			StartWithSave(2, 120, Tutorial.Tap, Tutorial.Swipe, Tutorial.BoxesSlots, Tutorial.Lives, Tutorial.RewardBoxIntro);
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			// LevelNumber 3 is the shown Level4, the one after the three finished levels.
			Assert.Equal(3, LevelSelectionMenu.LevelNumber);
			Assert.True(Open(2) && Open(3) && Open(4));
			Assert.False(Open(5) || Open(6));

			// the first area box waits on level 6; the player's own score ("User") on level 3
			Assert.True(MenuScene.Find("Level6").transform.Find("Chest").gameObject.activeSelf);
			Assert.False(MenuScene.Find("Level5").transform.Find("Chest").gameObject.activeSelf);
			// 45 + 48 = 93 lies below 120 and 93 + 51 = 144 lies above it, so only the button with
			// LevelNumber 2 (shown as Level3) carries the "User" image.
			foreach (LevelSelectionButton button in UnityEngine.Object.FindObjectsOfType<LevelSelectionButton>())
			{
				bool user = button.GetComponentsInChildren<Image>().Any(i => i.name.StartsWith("Friend") && i.gameObject.activeSelf && i.sprite != null && i.sprite.name == "User");
				Assert.Equal(button.LevelNumber == 2, user);
			}

			Run("click Map");
			Run("click Level2");
			// Clicking an open level selects it and moves to the map tab, index 2; the click on
			// the closed Level5 leaves the selection at 1.
			Assert.Equal(1, LevelSelectionMenu.LevelNumber);
			Assert.Equal(2, MainMenuController.Instance.CurrentTabIndex);
			Run("click Level5");
			Assert.Equal(1, LevelSelectionMenu.LevelNumber);

			// a reminder may stop the first press; the second starts the level
			Run("click Play");
			Run("click Play");
			Run("wait 1");
			Assert.Equal("Ingame", SceneManager.GetActiveScene().name);
			Assert.Equal(1, MapManager.Instance.Parameters.LevelNumber);
		}

		[Fact]
		public void TabsFollowTheirButtonsAndSwipesUpToTheLastTab()
		{
			StartWithSave(2, 0, Tutorial.Tap, Tutorial.Swipe, Tutorial.BoxesSlots, Tutorial.Lives, Tutorial.RewardBoxIntro);
			Run("click Leaderboard");
			Assert.Equal(4, MainMenuController.Instance.CurrentTabIndex);
			int switches = 0;
			// Counting starts after the Leaderboard click, so only the swipes below are counted.
			MainMenuController.Instance.SwitchToTab += tab => switches++;
			// Tab 4 is the last one: a left swipe there neither moves nor switches, and the two
			// right swipes go 4 to 3 to 2, giving the two switches checked below.
			Run("swipe left");
			Assert.Equal(4, MainMenuController.Instance.CurrentTabIndex);
			Run("swipe right");
			Run("swipe right");
			Assert.Equal(2, MainMenuController.Instance.CurrentTabIndex);
			// each swipe switches once
			Assert.Equal(2, switches);

			// the shop introduces itself the first time only
			Assert.False(TutorialManager.Instance.IsDone(Tutorial.ShopFirstOpen));
			// The shop is tab 0.
			Run("click Shop");
			Assert.Equal(0, MainMenuController.Instance.CurrentTabIndex);
			Assert.True(TutorialManager.Instance.IsDone(Tutorial.ShopFirstOpen));
			Assert.Contains("Popup", Commands.MenusShown());
		}

		[Fact]
		public void TapHintGoesAwayOnTheFirstMoveAndTheTutorialStaysDoneAfterARestart()
		{
			StartGame();
			Assert.Equal(0, MapManager.Instance.Parameters.LevelNumber);
			Assert.Contains("TapTutorial", Commands.TutorialShown());
			Run("wait 1");
			Assert.Contains("TapTutorial", Commands.TutorialShown());
			Run("tap");
			Assert.DoesNotContain("TapTutorial", Commands.TutorialShown());
			Assert.True(TutorialManager.Instance.IsDone(Tutorial.Tap));

			// Quitting and resetting the host checks that the done Tap tutorial comes back from
			// the save and not from memory.
			Run("quit");
			Host.Reset();
			StartGame();
			Assert.Equal(0, MapManager.Instance.Parameters.LevelNumber);
			Assert.True(TutorialManager.Instance.IsDone(Tutorial.Tap));
			Assert.DoesNotContain("TapTutorial", Commands.TutorialShown());
		}

		[Fact]
		public void StartWaitsForTheTutorialBoxAndGivesEachReminderOnceInTenMinutes()
		{
			StartWithSave(5, 0, Tutorial.Tap, Tutorial.Swipe, Tutorial.BoxesSlots, Tutorial.Lives, Tutorial.RewardBoxIntro,
				Tutorial.AnimalsUnlockStarted, Tutorial.AnimalsUnlockComplete, Tutorial.PowerupBoxPointer);
			// With an unopened tutorial box in the inventory, Play shows the starter-box
			// notification in place of the play-anyway popup.
			RewardBoxesInventory.Instance.AddBoxToInventory(RewardBoxFactory.CreateTutorialBox("Box2"));
			ReloadMenu();
			Run("click Play");
			Assert.Contains("Notification(Open your starter box first!)", Menus());
			Assert.DoesNotContain("PlayAnywayPopup", Menus());

			// a box that nobody unlocks
			RewardBoxesInventory.Instance.RewardBoxes[0] = RewardBoxFactory.CreateGenericRewardBox("Small");
			ReloadMenu();
			Run("click Play");
			Assert.Contains("PlayAnywayPopup(None of your boxes is being unlocked", Menus());
			// Closing the popup by its background counts as the reminder given, so the next Play
			// press shows it no more.
			Run("click PlayAnywayBg");
			Assert.DoesNotContain("PlayAnywayPopup", Menus());
			Run("click Play");
			Assert.DoesNotContain("None of your boxes", Menus());

			// Setting the time stored under pan_1 to 11 minutes ago puts it past the ten-minute
			// gap, so the reminder shows again.
			PlayerPrefs.SetString("pan_1", DateTime.Now.AddMinutes(-11).ToString("o"));
			ReloadMenu();
			Run("click Play");
			Assert.Contains("PlayAnywayPopup(None of your boxes is being unlocked", Menus());
			Run("click PlayAnyway");
			Run("wait 1");
			Assert.Equal("Ingame", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void HandLeadsThroughTheAnimalsUnlockAndNothingElseCanBePressedMeanwhile()
		{
			// the box after level 4 gave the penguin and started the tutorial
			StartWithSave(3, 0, Tutorial.Tap, Tutorial.Swipe, Tutorial.BoxesSlots, Tutorial.Lives, Tutorial.RewardBoxIntro,
				Tutorial.AnimalsUnlockStarted);
			// The penguin the box gave, so the unlock tutorial has an animal to point at.
			PlayerInventory.AddAnimal(AnimalType.Penguin, 1);
			ReloadMenu();
			Assert.Contains("Hand:Inventory", Commands.TutorialShown());
			Run("click Map");
			Assert.Equal(2, MainMenuController.Instance.CurrentTabIndex);

			// The hand has to point at each name in this order; the tutorial counts as done only
			// after the last click.
			string[] steps = { "Inventory", "Penguin", "Run", "Play" };
			for (int i = 0; i < steps.Length; i++)
			{
				Assert.Contains("Hand:" + steps[i], Commands.TutorialShown());
				Assert.False(TutorialManager.Instance.IsDone(Tutorial.AnimalsUnlockComplete));
				Run("click " + steps[i]);
			}
			Assert.True(TutorialManager.Instance.IsDone(Tutorial.AnimalsUnlockComplete));
		}

		[Fact]
		public void BoxesOpenedAllAtOnceLeadTheHandToTheFirstSlot()
		{
			// RewardBoxIntro is left undone, so opening the boxes leads into it.
			StartWithSave(2, 0, Tutorial.Tap, Tutorial.Swipe, Tutorial.BoxesSlots, Tutorial.Lives);
			for (int i = 0; i < 3; i++)
			{
				RewardBoxesInventory.Instance.AddBoxToInventory(RewardBoxFactory.CreateGenericRewardBox("Small"));
			}
			// Enough coins for OpenAll to unlock every box.
			PlayerInventory.AddCoins(5000, false);
			ReloadMenu();
			// Logged collects the log written while the steps run, so an exception thrown inside
			// the tutorial fails the test even if the steps still pass.
			string log = Logged(() =>
			{
				Run("click OpenAll");
				Assert.Contains("Hand:Slot0", Commands.TutorialShown());
				Run("click Slot0");
			});
			Assert.DoesNotContain("Exception", log);
			Assert.True(TutorialManager.Instance.IsDone(Tutorial.RewardBoxIntro));
		}

		[Fact]
		public void HandLeadsThroughTheFirstLevelUpWhenAnotherTutorialIsDoneInTheSameCheck()
		{
			StartWithSave(3, 0, Tutorial.Tap, Tutorial.Swipe, Tutorial.BoxesSlots, Tutorial.Lives, Tutorial.RewardBoxIntro,
				Tutorial.AnimalsUnlockStarted, Tutorial.AnimalsUnlockComplete, Tutorial.PowerupLevelup);
			// Five panda cards and 1000 coins give the level-up tutorial something it can level.
			PlayerInventory.AddAnimal(AnimalType.Panda, 5);
			PlayerInventory.AddCoins(1000, false);
			// back from level 4: the second animal and stamina intros are done in the same menu check that starts the level-up tutorial
			MapManager.LastPlayedLevel = 3;
			ReloadMenu();

			string log = Logged(() =>
			{
				foreach (string step in new[] { "Inventory", "Panda", "AnimalLevelUp" })
				{
					Assert.Contains("Hand:" + step, Commands.TutorialShown());
					Run("click " + step);
				}
			});
			Assert.DoesNotContain("Exception", log);
			Assert.True(TutorialManager.Instance.IsDone(Tutorial.AnimalLevelup));
			Assert.True(TutorialManager.Instance.IsDone(Tutorial.StaminaIntro));
		}

		[Fact]
		public void PowerupTutorialAddsItsSectionAndHoldsThePlayerUntilTheFirstUse()
		{
			// LevelReached 0 with only Tap, Swipe and Lives done: Play starts LevelNumber 1, and
			// the given Dash lets its powerup tutorial run there.
			StartWithSave(0, 0, Tutorial.Tap, Tutorial.Swipe, Tutorial.Lives);
			PlayerInventory.AddPowerup(PowerupType.Dash, 1);
			Run("click Play");
			Run("click Play");
			Run("wait 1");
			Assert.Equal(1, MapManager.Instance.Parameters.LevelNumber);
			Assert.Contains(MapManager.Instance.SectionMap.Sections, section => section is BlockerSectionFirst);
			Assert.Equal(new[] { "PowerupOverlay:Dash", "Hand:Powerup" }, Commands.TutorialShown());
			// While the tutorial waits, the player is held as dead, so nothing moves until the
			// powerup is used.
			Assert.True(Player.Instance.IsDead);

			Run("click Powerup");
			Assert.Empty(Commands.TutorialShown());
			Assert.False(Player.Instance.IsDead);
			Assert.True(TutorialManager.Instance.IsPowerupTutorialDone(PowerupType.Dash));
		}

		[Fact]
		public void AfterAWinTheMapOpensTheNextLevelThenGoesHome()
		{
			// The flag is set before the start, so the menu opens on tab 3, opens Level4 after a
			// second, then goes to the map tab and clears the flag.
			LevelSelectionMenu.WonLastLevel = true;
			StartWithSave(2, 0, Tutorial.Tap, Tutorial.Swipe, Tutorial.BoxesSlots, Tutorial.Lives, Tutorial.RewardBoxIntro);
			Assert.Equal(3, MainMenuController.Instance.CurrentTabIndex);
			Assert.False(Open(4));
			Run("wait 1");
			Assert.True(Open(4));
			Run("wait 2");
			Assert.Equal(2, MainMenuController.Instance.CurrentTabIndex);
			Assert.False(LevelSelectionMenu.WonLastLevel);
		}
	}
}
