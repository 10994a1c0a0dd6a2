using System;
using System.IO;
using System.Linq;
using System.Text;
using _WildCity.Data;
using Google2u;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.UI;
using WildCity.Play;
using Xunit;

namespace WildCity.Tests
{
	public class InventoryTests : GameTest
	{
		// A save past the first levels with every tutorial done: the game starts in the menu; then the coins are given.
		void StartMenu(int coins)
		{
			// Tutorial ids 1 to 25 as a JSON list, "[1,2,...,25]"; the save keeps this JSON
			// Base64-encoded inside its TutorialsDone string.
			string tutorials = "{\"TutorialsDone\":[" + string.Join(",", Enumerable.Range(1, 25)) + "]}";
			// Written before StartGame so the game starts from this save.
			File.WriteAllText(Path.Combine(DataPath, "CloudOnce.json"),
				"{\"LevelReached\":5,\"TutorialsDone\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(tutorials)) + "\"}");
			StartGame();
			PlayerInventory.AddCoins(coins, false);
		}

		static Button Pressable(string name)
		{
			GameObject go = Commands.FindPressable(name);
			return go == null ? null : go.GetComponent<Button>();
		}

		[Fact]
		public void AnimalAndPowerupLevelUpInTheirPopupsWithCardsAndCoins()
		{
			StartMenu(2000);
			PlayerInventory.AddAnimal(AnimalType.Panda, 5);
			PlayerInventory.AddPowerup(PowerupType.Dash, 6);

			Run("click Inventory");
			Run("click Panda");
			Assert.Equal(AnimalType.Panda, PlayerInventory.SelectedAnimalType);
			Assert.Equal((int)AnimalType.Panda, CloudVariables.SelectedPlayerAnimal);
			// Level 2 takes all 5 cards and 500 coins: 2000 - 500 = 1500. Stamina is indexed by
			// level minus one, so level 2 reads _PerLevel[1].
			Run("click AnimalLevelUp");
			PlayerInventory.AnimalLevelInfo panda = PlayerInventory.GetAnimalInfo(AnimalType.Panda);
			Assert.Equal(2, panda.Level);
			Assert.Equal(0, panda.Amount);
			Assert.Equal(GSPowerupSystemConfig.Instance.GetRow(GSPowerupSystemConfig.rowIds.Stamina)._PerLevel[1], panda.Stamina);
			Assert.Equal(1500, PlayerInventory.Coins);

			Run("click CloseAnimal");
			Run("click Dash");
			// The powerup's level 2 takes 5 of its 6 cards and 1000 coins: 1500 - 1000 = 500.
			Run("click LevelUp");
			Assert.Equal(2, PlayerInventory.GetPowerupInfo(PowerupType.Dash).Level);
			Assert.Equal(1, PlayerInventory.GetPowerupInfo(PowerupType.Dash).Amount);
			Assert.Equal(500, PlayerInventory.Coins);

			// A powerup not yet found has no popup.
			Run("click ClosePowerup");
			// RescueRing was never added here.
			Run("click RescueRing");
			Assert.DoesNotContain("PowerupInfoPopup", Commands.MenusShown());
		}

		[Fact]
		public void LevelUpNeedsTheCardsAndTheCoinsAndStopsAtTheMaximumLevel()
		{
			StartMenu(100);
			// 100 cards at level 6, so only the coins are short.
			PlayerInventory.AddAnimal(AnimalType.Panda, 100);
			PlayerInventory.GetAnimalInfo(AnimalType.Panda).Level = 6;
			PlayerInventory.AddAnimal(AnimalType.Penguin, 1000);
			// 1000 cards at the maximum level: cards are not what keeps the button off.
			PlayerInventory.GetAnimalInfo(AnimalType.Penguin).Level = PlayerInventory.AnimalsMaxLevel;
			PlayerInventory.AddPowerup(PowerupType.Shield, 1000);
			PlayerInventory.GetPowerupInfo(PowerupType.Shield).Level = PlayerInventory.PowerupsMaxLevel;
			Run("click Inventory");

			// The tiger has its one card: too few for level 2.
			Run("click Tiger");
			Assert.False(Pressable("AnimalLevelUp").interactable);
			// The click is sent although the button is off, to show that it changes nothing.
			Run("click AnimalLevelUp");
			Assert.Equal(1, PlayerInventory.GetAnimalInfo(AnimalType.Tiger).Level);

			// Level 7 costs 15000 coins: nothing is taken, and the coins popup offers the smallest pack that covers it.
			Run("click Panda");
			Run("click AnimalLevelUp");
			Assert.Equal(6, PlayerInventory.GetAnimalInfo(AnimalType.Panda).Level);
			Assert.Equal(100, PlayerInventory.Coins);
			Assert.Contains("NoFundsPopup", Commands.MenusShown());
			Assert.Equal(GSShopConfig.rowIds.coinpack_medium, SceneParts.Get(NoFundsPopup.Instance, "_coinPackId"));
			Run("click CloseNoFunds");

			// At the maximum level there is no level-up.
			Run("click Penguin");
			Assert.False(Pressable("AnimalLevelUp").interactable);
			Run("click CloseAnimal");
			Run("click Shield");
			Assert.Contains("PowerupInfoPopup", Commands.MenusShown());
			// The animal popup keeps a disabled button at its maximum level; the powerup popup has
			// no LevelUp at all.
			Assert.Null(Pressable("LevelUp"));
		}

		[Fact]
		public void RestedAnimalStartsItsRunWithFullStamina()
		{
			// The first start: the tiger has no stamina yet and no cooldown, as after a cooldown that has run out.
			StartGame();
			// _PerLevel[0] is level 1's stamina.
			Assert.Equal(GSPowerupSystemConfig.Instance.GetRow(GSPowerupSystemConfig.rowIds.Stamina)._PerLevel[0], PlayerInventory.SelectedAnimalInfo.Stamina);
		}

		[Fact]
		public void SleepingAnimalIsSwitchedForARestedOneOrWokenUpAtItsPrice()
		{
			StartMenu(0);
			PlayerInventory.AddAnimal(AnimalType.Panda);
			PlayerInventory.AnimalLevelInfo tiger = PlayerInventory.GetAnimalInfo(AnimalType.Tiger);
			// As a run leaves it when its stamina is spent.
			tiger.Level = 2;
			tiger.Stamina = 0;
			// a cooldown that ends leaves the offer of a rested animal unpressable; the next cooldown offers it again
			tiger.StaminaCooldownFinishTime = DateTime.Now.AddSeconds(1);
			PlayerInventory.SelectedAnimalType = AnimalType.Tiger;
			// After 1.5 s the 1 s cooldown has run out.
			Run("wait 1.5");
			Assert.False(Pressable("NextFreeAnimal").interactable);
			PlayerInventory.SelectedAnimalType = AnimalType.Panda;
			tiger.StaminaCooldownFinishTime = DateTime.Now.AddMinutes(180);
			PlayerInventory.SelectedAnimalType = AnimalType.Tiger;

			Run("click NextFreeAnimal");
			// Panda is the only other animal added, so it is the one picked.
			Assert.Equal(AnimalType.Panda, PlayerInventory.SelectedAnimalType);

			Run("click Inventory");
			Run("click Tiger");
			Run("click CloseAnimal");
			Assert.True(Pressable("ResetStamina").interactable);
			Run("click ResetStamina");
			// Waking up ends the cooldown and refills the stamina to its level-2 value.
			Assert.True(tiger.StaminaCooldownFinishTime <= DateTime.Now);
			Assert.Equal(GSPowerupSystemConfig.Instance.GetRow(GSPowerupSystemConfig.rowIds.Stamina)._PerLevel[1], tiger.Stamina);
			Assert.False(Pressable("ResetStamina").interactable);
		}

		[Fact]
		public void FreeLivesAdButtonGivesTwoLivesThenWaits()
		{
			StartMenu(0);
			// the top bar's count, hidden while the lives change, shows them when it shows again
			GameObject lives = Host.SceneObjects().First(go => go.name == "Lives");
			lives.SetActive(false);
			Run("click FreeLives");
			Assert.Equal(2, PlayerInventory.Lifes);
			lives.SetActive(true);
			Run("wait 1");
			Assert.Equal("2", lives.GetComponent<Text>().text);
			DateTime next = CloudVariables.FreeLifesAvailable;
			// About 480 minutes ahead; the lower bound allows for time spent since the click.
			Assert.InRange((next - DateTime.Now).TotalMinutes, 479, 480);
			// Notification id 10 is scheduled for exactly that time.
			Assert.Contains(UTNotifications.Manager.Instance.Scheduled, n => n.Id == 10 && n.Time == next);

			// A second click while waiting leaves the count at 2.
			Run("click FreeLives");
			Assert.Equal(2, PlayerInventory.Lifes);

			// One second in the past; the short wait lets the button see it, and the next click
			// adds 2 more: 4.
			CloudVariables.FreeLifesAvailable = DateTime.Now.AddSeconds(-1);
			Run("wait 0.1");
			Run("click FreeLives");
			Assert.Equal(4, PlayerInventory.Lifes);
		}

		[Fact]
		public void SlotSpinCostsFiftyCoinsAndPaysTheBoxOfItsMatches()
		{
			StartMenu(1000);
			Run("click SlotMachine");
			// A spin costs 50: 1000 - 50 = 950.
			Run("click Spin");
			Assert.Equal(950, PlayerInventory.Coins);
			Run("wait 5");

			int same = (int)SceneParts.Get(SlotMachine.Instance, "_same");
			// The payout row follows the match count, e.g. 3 matches read "Slotmachine_3".
			GSBoxConfigRow box = GSBoxConfig.Instance.GetRow("Slotmachine_" + same);
			int won = PlayerInventory.Coins - 950;
			// Bounds are taken in either order, so the check holds however the row lists min and
			// max.
			Assert.InRange(won, Math.Min(box._CoinsMin, box._CoinsMax), Math.Max(box._CoinsMin, box._CoinsMax));
			Image[] highlights = (Image[])SceneParts.Get(SlotMachine.Instance, "_highlights");
			// A single symbol lights nothing; two or more matches light that many.
			Assert.Equal(same > 1 ? same : 0, highlights.Count(h => h.enabled));
		}

		[Fact]
		public void ShopSellsLivesAndChestsForCoins()
		{
			StartMenu(40000);
			Run("click Shop");
			Run("click smallLifePack");
			Run("click Buy");
			// The small life pack costs 30000: 40000 - 30000 = 10000.
			Assert.Equal(10000, PlayerInventory.Coins);
			Assert.Equal(GSShopConfig.Instance.GetRow("smallLifePack")._Amount, PlayerInventory.Lifes);

			// Too few coins for a second pack: nothing is taken, nothing is given.
			Run("click smallLifePack");
			Run("click Buy");
			Assert.Equal(10000, PlayerInventory.Coins);
			Assert.Equal(GSShopConfig.Instance.GetRow("smallLifePack")._Amount, PlayerInventory.Lifes);

			Run("click bigRewardBox");
			Run("click BuyBox");
			// The big reward box costs 5000: 10000 - 5000 = 5000.
			Assert.Equal(5000, PlayerInventory.Coins);
			Assert.True(UnityEngine.Object.FindObjectOfType<RewardBoxOpenDisplay>().gameObject.activeSelf);
		}
	}
}
