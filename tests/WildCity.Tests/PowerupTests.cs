/*
 * Checks each powerup type inside a running level: how it charges, starts from the ingame button,
 * changes what kills the player, and ends. StartLevel starts the game, unlocks one powerup with
 * its tutorial marked seen, then loads LevelNumber 3 and waits a second for it. Player.Die returns
 * whether the player really died, so a false result means the active powerup took the hit.
 * Durations and ranges in the comments are those of level 1, and the waits are sized to them.
 */
using System;
using _WildCity;
using _WildCity.Data;
using _WildCity.Map;
using _WildCity.PowerUp;
using _WildCity.Procedual;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.UI;
using WildCity.Play;
using Xunit;

namespace WildCity.Tests
{
	public class PowerupTests : GameTest
	{
		// Level 4 as the menu's play button starts it, with this powerup unlocked (at level 1, its tutorial seen).
		void StartLevel(PowerupType type, bool animalResting = false)
		{
			StartGame();
			PlayerInventory.AddPowerup(type);
			TutorialManager.Instance.SetPowerupTutorialDone(type);
			if (animalResting)
			{
				// A cooldown that ends five minutes from now keeps the selected animal resting for
				// the whole test.
				PlayerInventory.SelectedAnimalInfo.StaminaCooldownFinishTime = DateTime.Now.AddMinutes(5);
			}
			// LevelNumber counts from zero, so 3 is level 4.
			MapManager.StartupParameters = new ProcedualLevelParametersOverride { LevelNumber = 3 };
			MapManager.LoadGameLevel(true);
			Host.Wait(1f);
		}

		/// <summary>
		/// Null when no powerup is running.
		/// </summary>
		static PowerupBase Active
		{
			get { return PowerupManager.Instance.ActivePowerup; }
		}

		static Player Player
		{
			get { return Player.Instance; }
		}

		static Point Tile
		{
			get { return MapManager.GetMapPos(Player.transform); }
		}

		[Fact]
		public void PowerupChargesLaunchesFromTheButtonAndEnds()
		{
			StartLevel(PowerupType.Shield);
			Button button = PowerupButton.Instance.Button;
			// After a fresh start the first powerup is already charged.
			Assert.Equal(0, PowerupManager.Instance.StepsToNextPowerup);
			Assert.True(button.interactable);

			Run("click " + IngameScene.PowerupButton);
			Assert.IsType<ShieldPowerup>(Active);
			Assert.False(button.interactable);
			Assert.Equal(1, CloudVariables.PowerupsUsed);

			// the shield lasts 2 s at level 1; then the next one charges over 40 steps (animal level 1)
			Host.Wait(2f);
			Assert.Null(Active);
			Assert.Equal(40, PowerupManager.Instance.StepsToNextPowerup);
			// 39 of the 40 steps leave the button off; the 40th turns it on.
			ScoreManager.Instance.AddScore(39);
			Assert.False(button.interactable);
			ScoreManager.Instance.AddScore(1);
			Assert.True(button.interactable);
		}

		[Fact]
		public void PowerupsAreOffWhileTheAnimalRests()
		{
			StartLevel(PowerupType.Shield, animalResting: true);
			// A resting animal gets no powerup button, and with nothing active a car kills at
			// once.
			Assert.Null(Commands.FindPressable(IngameScene.PowerupButton));
			Assert.True(Player.Die(KillReason.Car));
			Assert.Null(Active);
		}

		[Fact]
		public void DashJumpsRowsAheadInvincible()
		{
			StartLevel(PowerupType.Dash);
			Point start = Tile;

			// Presses the found button directly instead of going through a click command.
			Host.Press(Commands.FindPressable(IngameScene.PowerupButton));
			Assert.True(Player.IsInvincible);

			// Dash level 1: 2 rows in one jump
			Host.Wait(1f);
			Assert.Equal(start + new Point(2, 0), Tile);
			Assert.Null(Active);
		}

		[Fact]
		public void ShieldTakesAHitButNotTheWater()
		{
			StartLevel(PowerupType.Shield);
			Assert.False(Player.Die(KillReason.Car));
			Assert.IsType<ShieldPowerup>(Active);
			Assert.False(Player.Die(KillReason.Gorilla));
			// Water gets through the shield and also ends it.
			Assert.True(Player.Die(KillReason.Water));
			Assert.Null(Active);
		}

		[Fact]
		public void RescueRingSavesFromTheWaterOnce()
		{
			StartLevel(PowerupType.RescueRing);
			Assert.False(Player.Die(KillReason.Water));
			Assert.IsType<RescueRingPowerup>(Active);
			// The ring stays active through a non-water kill, which it doesn't absorb, and ends
			// there; the next water kill goes through.
			Assert.False(Player.Die(KillReason.Sewer));
			Assert.Null(Active);
			Assert.True(Player.Die(KillReason.Water));
		}

		[Fact]
		public void InvincibilityTurnsThePlayerIntoTheMammothForItsTime()
		{
			StartLevel(PowerupType.Invincibility);
			Run("click " + IngameScene.PowerupButton);

			// 4 s at level 1 after the 1 s ice block
			Host.Wait(3f);
			Assert.NotNull(Player.transform.Find("Animal/Mammoth(Clone)"));
			Assert.False(Player.Die(KillReason.Car));
			Host.Wait(2f);
			Assert.Null(Active);
			Assert.Null(Player.transform.Find("Animal/Mammoth(Clone)"));
			Assert.True(Player.Die(KillReason.Car));
		}

		[Fact]
		public void CoinMagnetPullsTheCollectablesWithinReach()
		{
			StartLevel(PowerupType.CoinMagnet);
			CoinSpawner.Instance.SpawnCoin(Player.transform.position, 4);
			Point p = Tile;
			// A 7 by 7 square around the player is within the magnet's reach; the area from 4 to
			// 20 rows ahead must keep all of its coins.
			int inReach = Collectables(p.X - 3, p.X + 3, p.Y - 3, p.Y + 3);
			int further = Collectables(p.X + 4, p.X + 20, p.Y - 6, p.Y + 6);
			Assert.True(inReach > 0);

			Run("click " + IngameScene.PowerupButton);
			Host.Wait(1f);
			// Each pulled collectable adds one coin, so the count matches the tiles that were in
			// reach.
			Assert.Equal(inReach, ScoreManager.Instance.CoinCount);
			Assert.Equal(0, Collectables(p.X - 3, p.X + 3, p.Y - 3, p.Y + 3));
			Assert.Equal(further, Collectables(p.X + 4, p.X + 20, p.Y - 6, p.Y + 6));
		}

		/// <summary>
		/// Counts tiles in the inclusive rectangle whose top element is a collectable; tiles with
		/// no element add nothing.
		/// </summary>
		static int Collectables(int x0, int x1, int y0, int y1)
		{
			int count = 0;
			for (int x = x0; x <= x1; x++)
			{
				for (int y = y0; y <= y1; y++)
				{
					MapElement element = MapManager.Instance.GetMapElementAt(x, y);
					count += element != null && element.TopMost is MapElementCollectableBase ? 1 : 0;
				}
			}
			return count;
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void BirdCallCarriesThePlayerAheadOrDropsItAtTheNearestStop(bool tap)
		{
			StartLevel(PowerupType.BirdCall);
			int start = Player.LogicalPosition;
			Run("click " + IngameScene.PowerupButton);
			if (tap)
			{
				Host.Wait(1f);
				Run("tap");
			}
			Host.Wait(3f);

			// BirdCall level 1: 10 rows; it stops on a row of blockers, a tap at the nearest one ahead
			Assert.Null(Active);
			int reached = Player.LogicalPosition;
			// Without a tap the bird carries at least 10 rows, up to the end of the level; with a
			// tap after a second it lands 1 to 9 rows ahead. Either way the landing row must be
			// blocker fill and walkable.
			Assert.InRange(reached, tap ? start + 1 : start + 10, tap ? start + 9 : MapManager.Instance.LevelLength);
			Assert.IsType<_WildCity.Procedual.Sections.BlockerFillSection>(MapManager.Instance.SectionMap.GetSectionForLogicalPosition(reached));
			Assert.True(MapManager.Instance.IsWalkable(Tile));
			Assert.False(Player.IsDead);
		}

		[Fact]
		public void SlowMotionRunsTheTimeAtAThirdForItsTime()
		{
			StartLevel(PowerupType.SlowMotion);
			Run("click " + IngameScene.PowerupButton);
			Host.Wait(1f);
			// A third, with room for float rounding.
			Assert.InRange(Time.timeScale, 0.29f, 0.31f);

			// 4 s at level 1, on the unscaled clock
			Host.Wait(3f);
			Assert.Null(Active);
			Assert.Equal(1f, Time.timeScale);
		}

		[Theory]
		[InlineData(PowerupType.PowerShot, 1, 2)]
		[InlineData(PowerupType.HordeCall, 2, 1)]
		public void EnemiesOfThePlayersSideClearTheWay(PowerupType type, int count, int lifes)
		{
			StartLevel(type);
			// Collectables over the whole length of the level and ten tiles to each side, counted
			// before the enemies are sent.
			int coins = Collectables(-5, MapManager.Instance.LevelLength, -10, 10);
			Host.Press(Commands.FindPressable(IngameScene.PowerupButton));
			PowershopEnemyBase[] enemies = UnityEngine.Object.FindObjectsOfType<PowershopEnemyBase>();
			// PowerShot sends one enemy with 2 lives, HordeCall two with 1 life each.
			Assert.Equal(count, enemies.Length);
			Assert.All(enemies, e => Assert.Equal(lifes, e.Lifes));
			Assert.All(enemies, e => Assert.False(e.HurtPlayer));

			// each hit on the way drops coins ahead
			Host.Wait(2f);
			Assert.True(Collectables(-5, MapManager.Instance.LevelLength, -10, 10) > coins);
			Assert.False(Player.IsDead);
		}
	}
}
