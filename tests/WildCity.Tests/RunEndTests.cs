using System;
using System.IO;
using System.Linq;
using System.Text;
using _WildCity;
using _WildCity.Data;
using _WildCity.Map;
using _WildCity.PowerUp;
using _WildCity.Procedual;
using Google2u;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.SceneManagement;
using WildCity.Play;
using Xunit;

namespace WildCity.Tests
{
	/// <summary>
	/// Each test begins a level directly, as the menu would, from a save with its tutorials done.
	/// </summary>
	public class RunEndTests : GameTest
	{
		// A save with the levels before this one finished and the tutorials done; then the level, as the menu's play
		// button starts it, with the powerup (if any) charged.
		void StartLevel(int level, PowerupType? powerup = null)
		{
			// Tutorials 1 to 25 and powerup tutorials 0 to 8 are marked done, so none of them
			// stops the run.
			string tutorials = "{\"TutorialsDone\":[" + string.Join(",", Enumerable.Range(1, 25)) + "],\"PowerupTutorialsShown\":[0,1,2,3,4,5,6,7,8]}";
			File.WriteAllText(Path.Combine(DataPath, "CloudOnce.json"), "{\"LevelReached\":" + (level - 1)
				+ ",\"TutorialsDone\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(tutorials)) + "\"}");
			StartGame();
			if (powerup.HasValue)
			{
				PlayerInventory.AddPowerup(powerup.Value);
			}
			MapManager.StartupParameters = new ProcedualLevelParametersOverride { LevelNumber = level };
			MapManager.LoadGameLevel(true);
			Host.Wait(1f);
		}

		static Player Player
		{
			get { return Player.Instance; }
		}

		static string Menus()
		{
			return string.Join(",", Commands.MenusShown());
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ALifeBuysAContinueElseTheRunEndsLost(bool declineWithALifeLeft)
		{
			StartLevel(1);
			// A continue costs a life, so 2 lives leave 1 to decline with and 1 life leaves none.
			PlayerInventory.AddLifes(declineWithALifeLeft ? 2 : 1, "test");
			Run("tap");
			Assert.True(Player.Die(KillReason.Car));
			Assert.Equal("ContinueMenu", Menus());

			// continuing takes a life; the player stands again on a walkable tile and plays on
			Run("click " + IngameScene.ContinueButton);
			Assert.Equal(declineWithALifeLeft ? 1 : 0, PlayerInventory.Lifes);
			Assert.False(Player.IsDead);
			Point revived = MapManager.GetMapPos(Player.transform);
			Assert.True(MapManager.Instance.IsWalkable(revived));
			Assert.Equal("", Menus());
			Run("tap");
			// A tap moves the player one tile along x from where it was revived.
			Assert.Equal(revived + new Point(1, 0), MapManager.GetMapPos(Player.transform));

			// the next death ends the run: declined, or no life to continue with
			Assert.True(Player.Die(KillReason.Car));
			// The log is captured to show that declining ends the run without an exception.
			string log = Logged(() =>
			{
				if (declineWithALifeLeft)
				{
					Run("click " + IngameScene.DeclineButton);
				}
			});
			Assert.DoesNotContain("Exception", log);
			Assert.Equal("DeathMenu,ResultsMenu", Menus());
			Assert.Equal(declineWithALifeLeft ? 1 : 0, PlayerInventory.Lifes);
			Assert.Equal(0, CloudVariables.LevelReached);
			// One step of x0.98 from 1: the death that was continued does not lower it a second
			// time.
			Assert.Equal(0.98f, CloudVariables.DynamicDifficultyMultiplier, 4);

			// a lost early level gives the animal its stamina back
			Assert.Equal(GSPowerupSystemConfig.Instance.GetRow(GSPowerupSystemConfig.rowIds.Stamina)._PerLevel[0], PlayerInventory.SelectedAnimalInfo.Stamina);
		}

		[Fact]
		public void TheLastRowWinsTheLevelPaysOutAndLeadsToTheMenu()
		{
			StartLevel(1);
			ScoreManager.Instance.OnCoinCollected();
			ScoreManager.Instance.OnCoinCollected();

			// the player has come to a free tile on the row before the last
			MapManager map = MapManager.Instance;
			var before = map.GetLine(map.LevelLength - 2);
			var last = map.GetLine(map.LevelLength - 1);
			// The column is free on the row before the last and walkable on the last, so the tap
			// steps onto the last row.
			int i = Enumerable.Range(0, before.Count).First(n => map.IsFree(before[n]) && map.IsWalkable(last[n]));
			Player.transform.position = before[i].AsVector3;
			Host.Wait(0.1f);
			Run("tap");

			// Even a won level leaves the player marked dead, because the run is over.
			Assert.True(Player.IsDead);
			Assert.Equal("EndgameMenu,ResultsMenu", Menus());
			Assert.Equal(1, CloudVariables.LevelReached);
			Assert.Equal(2, PlayerInventory.Coins);
			// One win is a single x1.01 step.
			Assert.Equal(1.01f, CloudVariables.DynamicDifficultyMultiplier, 4);

			// once they show, a tap skips the results' count-up; level 2 won: the animal is tired and rests
			Run("wait 0.5");
			Run("tap");
			Assert.True(PlayerInventory.SelectedAnimalInfo.StaminaCooldownFinishTime > DateTime.Now);

			Run("click " + IngameScene.ResultsContinueButton);
			Run("wait 1");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.Equal(2, LevelSelectionMenu.LevelNumber);
		}

		[Fact]
		public void PauseStopsTheLevelUntilResumedOrLeftForTheMenu()
		{
			StartLevel(1);
			Run("click " + IngameScene.PauseButton);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("PauseMenu", Menus());

			Run("click " + IngameScene.ResumeButton);
			Assert.Equal(1f, Time.timeScale);
			Run("tap");
			Assert.Equal(new Point(0, 0), MapManager.GetMapPos(Player.transform));

			Run("click " + IngameScene.PauseButton);
			Run("click " + IngameScene.MenuButton);
			Run("wait 1");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			// Leaving for the menu restores the time scale that pause set to 0.
			Assert.Equal(1f, Time.timeScale);
		}

		// A charged shield stops an animal but not the sewer or the camera; a charged ring saves from the water kinds
		// only. When nothing saves, the player dies and the continue is offered.
		[Theory]
		[InlineData(PowerupType.Shield, KillReason.Sewer, false)]
		[InlineData(PowerupType.RescueRing, KillReason.TurtleTimed, true)]
		[InlineData(PowerupType.RescueRing, KillReason.Car, false)]
		public void ChargedPowerupSavesOnlyFromItsHits(PowerupType powerup, KillReason reason, bool saved)
		{
			StartLevel(3, powerup);
			PlayerInventory.AddLifes(1, "test");
			// At 0 steps the powerup is already charged when the level starts.
			Assert.Equal(0, PowerupManager.Instance.StepsToNextPowerup);

			// Die returns false when a powerup saved the player.
			Assert.Equal(!saved, Player.Die(reason));
			Host.Wait(2f);
			Assert.Equal(!saved, Player.IsDead);
			Assert.Equal(saved ? "" : "ContinueMenu", Menus());
			Assert.Equal(saved, PowerupManager.Instance.ActivePowerup != null);
		}

		// The difficulty follows the player: x1.01 after a win, x0.98 after a death, kept between 0.8 and 1.2.
		[Theory]
		[InlineData(true, 1.195f, 1.2f)]
		public void DynamicDifficultyStaysWithinItsBounds(bool won, float before, float after)
		{
			StartLevel(2);
			CloudVariables.DynamicDifficultyMultiplier = before;
			if (won)
			{
				Player.Won();
			}
			else
			{
				Player.Die(KillReason.Car);
			}
			Assert.Equal(after, CloudVariables.DynamicDifficultyMultiplier, 4);
		}
	}
}
