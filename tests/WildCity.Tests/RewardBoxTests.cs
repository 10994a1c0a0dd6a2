/*
 * Covers reward boxes from how they are earned to how they open: the tutorial box after the first
 * win, slot boxes unlocked over time or for coins, the free and powerup boxes, area and distance
 * boxes, and the cards a box draws. Save writes a CloudOnce.json save before StartGame, and
 * Tutorials builds the Base64 string of done tutorials that such a save holds. Opening is watched
 * through the RewardBoxOpenDisplay: TapThroughDisplay taps until it closes, and only then is the
 * content in the inventory. Instead of waiting, tests move stored times and counters such as
 * BeganOpening, FreeBoxAvailable and PowerupsUsed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _WildCity;
using _WildCity.Data;
using _WildCity.Rewards;
using Google2u;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WildCity.Play;
using Xunit;

namespace WildCity.Tests
{
	public class RewardBoxTests : GameTest
	{
		[Fact]
		public void WinningTheFirstLevelStoresItsTutorialBoxInASlot()
		{
			StartGame();
			// The win stores the box once the end of the level has run, which the wait allows for.
			Player.Instance.FakeWin();
			Run("wait 1");

			List<RewardBox> slots = RewardBoxesInventory.Instance.RewardBoxes;
			// The first tutorial box: 2 s to open, 100 coins, 5 lives, two Dash and a Tiger, in
			// slot 0 with the other slots empty, and the tutorial box index moved to 1.
			Assert.Equal(GSBoxConfig.rowIds.Tutorial, slots[0].BoxType);
			Assert.False(slots[0].IsEmptyBox);
			Assert.Equal(2f, slots[0].TotalOpenTime);
			Assert.Equal(new[] { 100, 5 }, new[] { slots[0].Coins, slots[0].Lives });
			Assert.Equal(new[] { PowerupType.Dash, PowerupType.Dash }, slots[0].Powerups);
			Assert.Equal(new[] { AnimalType.Tiger }, slots[0].Animals);
			Assert.True(slots.Skip(1).All(b => b.IsEmptyBox));
			Assert.Equal(1, CloudVariables.TutorialBoxIndex);
		}

		[Fact]
		public void AnUnlockedBoxOpensAndItsContentIsAdded()
		{
			Save("\"LevelReached\":0");
			StartGame();
			RewardBoxesInventory.Instance.AddBoxToInventory(RewardBoxFactory.CreateTutorialBox("Box1"));
			RewardBoxesInventory.Instance.AddBoxToInventory(RewardBoxFactory.CreateGenericRewardBox("Small"));

			Run("click Slot0");
			Run("click Unlock");
			Run("click CloseBox");
			RewardBox box = RewardBoxesInventory.Instance.RewardBoxes[0];
			Assert.True(box.IsUnlocking);
			Assert.InRange(box.TimeRemaining, 0.5f, 2f);
			// Unlocking schedules a notification with id 1 for when the box is ready.
			Assert.Contains(UTNotifications.Manager.Instance.Scheduled, n => n.Id == 1 && n.Time > DateTime.Now);

			// one box unlocks at a time: the other slot's popup shows what the box may hold, with no unlock
			Run("click Slot1");
			Assert.False(Pressable("Unlock"));
			// The popup's private text fields are read through SceneParts: a Small box shows
			// 100-200 coins, 0-1 lives and 3 items.
			Assert.Equal("100-200 0-1 3", string.Join(" ", new[] { "_coins", "_lifes", "_items" }.Select(f => ((Text)SceneParts.Get(RewardBoxPopup.Instance, f)).text)));
			Run("click CloseBox");

			// Moving the start 3 s back passes the box's 2 s open time, so the next click opens
			// it.
			box.BeganOpening = DateTime.UtcNow.AddSeconds(-3);
			Run("click Slot0");
			Assert.True(Displayed());
			TapThroughDisplay();

			// The inventory ends with the box's 100 coins and 5 lives, and both of its Dash cards.
			Assert.Equal(new[] { 100, 5 }, new[] { PlayerInventory.Coins, PlayerInventory.Lifes });
			Assert.Equal(new[] { 1, 2 }, new[] { PlayerInventory.GetPowerupInfo(PowerupType.Dash).Level, PlayerInventory.GetPowerupInfo(PowerupType.Dash).Amount });
			Assert.Equal(2, PlayerInventory.GetAnimalInfo(AnimalType.Tiger).Amount);
			Assert.True(RewardBoxesInventory.Instance.RewardBoxes[0].IsEmptyBox);
			Assert.Equal(-1, RewardBoxesInventory.Instance.SelectedBoxIndex);
			// as saved: loaded again, the slot is empty and the other box stays
			typeof(RewardBoxesInventory).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			Assert.True(RewardBoxesInventory.Instance.RewardBoxes[0].IsEmptyBox);
			Assert.Equal(GSBoxConfig.rowIds.Small, RewardBoxesInventory.Instance.RewardBoxes[1].BoxType);
		}

		[Fact]
		public void TheFreeBoxOpensOnceInItsTime()
		{
			// LevelReached 9 with FreeBoxesUnlock done makes the free box available on the first
			// start.
			Save("\"LevelReached\":9,\"TutorialsDone\":\"" + Tutorials(TutorialManager.TutorialType.FreeBoxesUnlock) + "\"");
			StartGame();

			Run("click FreeBox");
			TapThroughDisplay();
			Assert.Equal(50, PlayerInventory.Coins);
			// The next free box is due 300 minutes later; the lower bound allows for the time the
			// test took.
			double minutes = (CloudVariables.FreeBoxAvailable - DateTime.Now).TotalMinutes;
			Assert.InRange(minutes, 299, 300);
			Assert.Contains(UTNotifications.Manager.Instance.Scheduled, n => n.Id == 9);

			// The button state is checked after a wait of over a second; moving FreeBoxAvailable
			// into the past turns it back on.
			Run("wait 1.1");
			Assert.False(Button("FreeBox").interactable);
			CloudVariables.FreeBoxAvailable = DateTime.Now.AddSeconds(-1);
			Run("wait 1.1");
			Assert.True(Button("FreeBox").interactable);
		}

		[Fact]
		public void ThePowerupBoxOpensAfterEnoughPowerupUses()
		{
			// Nine uses are one short of the box, and the button stays off until the count reaches
			// 10.
			Save("\"LevelReached\":7,\"PowerupsUsed\":9,\"TutorialsDone\":\"" + Tutorials(TutorialManager.TutorialType.DiamondChestUnlocked) + "\"");
			StartGame();
			Run("wait 1.1");
			Assert.False(Button("PowerupBox").interactable);

			CloudVariables.PowerupsUsed = 10;
			Run("wait 1.1");
			Run("click PowerupBox");
			Assert.True(Displayed());
			TapThroughDisplay();

			Assert.InRange(PlayerInventory.Coins, 100, 200);
			Assert.InRange(PlayerInventory.Lifes, 1, 2);
			// Opening spends the uses, counts the opened box and resets the diamond counter to 0
			// of 15.
			Assert.Equal(0, CloudVariables.PowerupsUsed);
			Assert.Equal(1, CloudVariables.PowerupBoxesOpened);
			Assert.Equal("0/15", Text("DiamondCount"));
			Assert.False(Button("PowerupBox").interactable);
		}

		[Fact]
		public void OpenAllUnlocksEveryBoxForCoinsAndKeepsThemUnlocked()
		{
			Save("\"LevelReached\":4");
			StartGame();
			for (int i = 0; i < 3; i++)
			{
				RewardBoxesInventory.Instance.AddBoxToInventory(RewardBoxFactory.CreateGenericRewardBox("Small"));
			}
			SceneManager.LoadScene("Menu");
			Run("wait 0.5");

			Run("click OpenAll");
			// Without coins OpenAll shows the no-funds popup, and each box keeps its remaining
			// time.
			Assert.Contains("NoFundsPopup", Commands.MenusShown());
			Assert.True(RewardBoxesInventory.Instance.RewardBoxes.All(b => b.IsEmptyBox || b.TimeRemaining > 0));
			Run("click CloseNoFunds");

			PlayerInventory.AddCoins(5000, false);
			Run("click OpenAll");
			// Here the unlock takes all 5000 coins.
			Assert.Equal(0, PlayerInventory.Coins);
			Run("quit");
			// A new process then reads the unlocked state back from the save.
			NewProcess();
			StartGame();
			Assert.Equal(3, RewardBoxesInventory.Instance.RewardBoxes.Count(b => b.IsUnlocked));
			Run("click Slot2");
			Assert.True(Displayed());
			TapThroughDisplay();
			Assert.True(RewardBoxesInventory.Instance.RewardBoxes[2].IsEmptyBox);
			Assert.InRange(PlayerInventory.Coins, 100, 200);
		}

		[Fact]
		public void OpeningTheLastLockedBoxHidesOpenAllAfterEarlierSaves()
		{
			Save("\"LevelReached\":4");
			StartGame();
			for (int i = 0; i < 3; i++)
			{
				RewardBoxesInventory.Instance.AddBoxToInventory(RewardBoxFactory.CreateGenericRewardBox("Small"));
				// The first two boxes unlocked and the third left locked and selected, so OpenAll
				// still has a box to unlock.
				RewardBoxesInventory.Instance.RewardBoxes[i].IsUnlocked = i < 2;
			}
			RewardBoxesInventory.Instance.SelectBox(2);
			SceneManager.LoadScene("Menu");
			Run("wait 0.5");
			Assert.True(Commands.FindPressable("OpenAll") != null);

			// the last box's time runs out; each save since the menu opened keeps the button listening
			RewardBoxesInventory.Instance.RewardBoxes[2].BeganOpening = DateTime.UtcNow.AddDays(-1);
			Run("click Slot2");
			TapThroughDisplay();
			Assert.True(Commands.FindPressable("OpenAll") == null);
		}

		[Fact]
		public void AfterTheTutorialBoxesAreaAndDistanceBoxesAreEarned()
		{
			Save("\"LevelReached\":4,\"TutorialBoxIndex\":4");
			StartGame();

			// the area's level: a box without open time, opened by itself in the menu, once
			Assert.Null(PerDistanceBoxes.CheckRewardBox(4, 100, true));
			Assert.Equal(GSBoxConfig.rowIds.Big, RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu.BoxType);
			Assert.Null(PerDistanceBoxes.CheckRewardBox(4, 0, true));
			// past the first distance: its box, with that distance's open time, in a slot
			Assert.Equal(GSBoxConfig.rowIds.Small, PerDistanceBoxes.CheckRewardBox(6, 51, false));
			Assert.Equal(60f, RewardBoxesInventory.Instance.RewardBoxes[0].TotalOpenTime);
			Assert.Equal(new[] { 0, 1 }, new[] { CloudVariables.DistanceSinceLastRewardBox, CloudVariables.RewardBoxIndex });
			Assert.True(RewardBoxesInventory.Instance.RewardBoxes.Skip(1).All(b => b.IsEmptyBox));

			SceneManager.LoadScene("Menu");
			Run("wait 0.5");
			Assert.True(Displayed());
			TapThroughDisplay();
			// The auto-opened area box gives 300-400 coins and one life, and is cleared once
			// shown.
			Assert.InRange(PlayerInventory.Coins, 300, 400);
			Assert.Equal(1, PlayerInventory.Lifes);
			Assert.Null(RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu);
		}

		[Theory]
		[InlineData("Small", 100, 200, 0, 1)]
		public void ABoxHoldsCoinsAndLivesInItsRange(string type, int coinsMin, int coinsMax, int livesMin, int livesMax)
		{
			// Fifty draws to catch a value outside the range.
			for (int i = 0; i < 50; i++)
			{
				RewardBox box = RewardBoxFactory.CreateGenericRewardBox(type);
				Assert.InRange(box.Coins, coinsMin, coinsMax);
				Assert.InRange(box.Lives, livesMin, livesMax);
			}
			// With these arguments the box takes the lowest of each range and an open time of 30.
			RewardBox least = RewardBoxFactory.CreateGenericRewardBox(type, 30, true, true);
			Assert.Equal(new[] { coinsMin, livesMin }, new[] { least.Coins, least.Lives });
			Assert.Equal(30f, least.TotalOpenTime);
			// a type with no configuration: the first row's box
			Assert.Equal(GSBoxConfig.rowIds.Tutorial, RewardBoxFactory.CreateGenericRewardBox(type + "Box").BoxType);
		}

		[Fact]
		public void CardsFollowRarityLevelAndTheCapOfNewItems()
		{
			Save("\"LevelReached\":4");
			StartGame();
			PlayerInventory.AddAnimal(AnimalType.Panda, 2);
			PlayerInventory.AddPowerup(PowerupType.Dash, 5);
			PlayerInventory.AddPowerup(PowerupType.RescueRing, 1);
			PlayerInventory.AddPowerup(PowerupType.Shield, 1);

			// One card fewer than the first level-up needs, taken from index 1 of the animals'
			// CardsRequired.
			int newCardsCap = GSLevelUpConfig.Instance.GetRow(GSLevelUpConfig.rowIds.ConfigAnimals)._CardsRequired[1] - 1;
			for (int i = 0; i < 40; i++)
			{
				// a Big box promises a Rare card: Panda or Shield up to this level
				Assert.Contains(Cards("Big"), c => c == "Panda" || c == "Shield");

				List<string> giant = Cards("Giant");
				// A Giant box always holds 150 cards and never CoinMagnet.
				Assert.Equal(150, giant.Count);
				Assert.DoesNotContain("CoinMagnet", giant);
				// the items not unlocked yet come with no more cards than the first level needs
				Assert.True(giant.Where(c => c == "Penguin" || c == "Invincibility").GroupBy(c => c).All(g => g.Count() <= newCardsCap));
			}
		}

		[Fact]
		public void ABoxOfOnlyNewItemsEndsWhenEachReachedTheCapOfNewItems()
		{
			Save("\"LevelReached\":4");
			StartGame();
			// the only unlocked animal is at its top level: each item a Big box picks is new
			PlayerInventory.GetAnimalInfo(AnimalType.Tiger).Level = PlayerInventory.AnimalsMaxLevel;

			for (int i = 0; i < 10; i++)
			{
				List<string> big = Cards("Big");
				// With Tiger at the top level, every card comes from new items, so the box ends
				// early at between 4 and 35 cards.
				Assert.InRange(big.Count, 4, 35);
				Assert.DoesNotContain("Tiger", big);
			}
		}

		// A box's cards as the box makes them when it opens.
		static List<string> Cards(string type)
		{
			// CheckGenerateBoxContent draws the cards; animals and powerups become names so the
			// assertions can count and compare them.
			RewardBox box = RewardBoxFactory.CreateGenericRewardBox(type);
			box.CheckGenerateBoxContent();
			return box.Animals.Select(a => a.ToString()).Concat(box.Powerups.Select(p => p.ToString())).ToList();
		}

		// The opening display shows each item until a tap; after the last one it closes and the content is applied.
		static void TapThroughDisplay()
		{
			// At most 40 taps, then the display must be closed.
			for (int i = 0; i < 40 && Displayed(); i++)
			{
				Host.Tap();
			}
			Assert.False(Displayed());
		}

		static bool Displayed()
		{
			RewardBoxOpenDisplay display = THUtils.Singleton<RewardBoxOpenDisplay>.Instance;
			// False both when no display exists and when it is inactive.
			return display != null && display.gameObject.activeInHierarchy;
		}

		static bool Pressable(string name)
		{
			GameObject target = Commands.FindPressable(name);
			// False when nothing of that name can be pressed.
			return target != null && target.GetComponent<Button>().interactable;
		}

		static Button Button(string name)
		{
			return Commands.FindPressable(name).GetComponent<Button>();
		}

		static string Text(string name)
		{
			// The first scene object of that name, active or not.
			return Host.SceneObjects().First(go => go.name == name).GetComponent<Text>().text;
		}

		void Save(string values)
		{
			// Wraps the given "key":value pairs in braces; they are the whole save.
			File.WriteAllText(Path.Combine(DataPath, "CloudOnce.json"), "{" + values + "}");
		}

		static string Tutorials(params TutorialManager.TutorialType[] done)
		{
			// An empty PowerupTutorialsShown list is written next to the done tutorials before the
			// Base64 encoding.
			string json = "{\"TutorialsDone\":[" + string.Join(",", done.Select(t => (int)t)) + "],\"PowerupTutorialsShown\":[]}";
			return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));
		}
	}
}
