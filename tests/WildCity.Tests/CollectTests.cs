using System.Collections.Generic;
using System.Linq;
using _WildCity;
using _WildCity.Map;
using _WildCity.Procedual;
using UnityEngine;
using Xunit;

namespace WildCity.Tests
{
	/// <summary>
	/// Collecting coins, diamonds and boxes on a generated level, with the player entering tiles by
	/// hand.
	/// </summary>
	public class CollectTests : GameTest
	{
		// A level as the menu's play button starts it.
		void StartLevel(int level)
		{
			StartGame();
			MapManager.StartupParameters = new ProcedualLevelParametersOverride { LevelNumber = level };
			MapManager.LoadGameLevel(true);
			// The layout is read only after this second of game time has run.
			Host.Wait(1f);
		}

		// The tiles where an element of this kind lies, nearest to the start first.
		static List<Point> Find<T>() where T : MapElement
		{
			List<Point> found = new List<Point>();
			foreach (KeyValuePair<Point, MapElement> tile in MapManager.Instance.GameplayLayout.GetElements())
			{
				// Elements stack through OnTopOfMe, so the whole stack is searched. A tile holding
				// two matching elements is listed twice.
				for (MapElement element = tile.Value; element != null; element = element.OnTopOfMe)
				{
					if (element is T)
					{
						found.Add(tile.Key);
					}
				}
			}
			// OrderBy is stable, so tiles on the same row keep the layout's order.
			return found.OrderBy(Row).ToList();
		}

		static int Row(Point tile)
		{
			return MapManager.Instance.CurveMap.GetLogicalPositionForStreetWorldPos(tile);
		}

		// The player arrives on the tile (what its FixedUpdate does when it reaches a new tile).
		static void Enter(Point tile)
		{
			MapManager.Instance.CollisionManualEnter(Player.Instance, tile);
		}

		[Fact]
		public void CoinsAndDiamondsOfTheLevelAreCounted()
		{
			// level 7: 20 % of the length in coins, a diamond
			StartLevel(6);
			List<Point> coins = Find<MapElementCoin>();
			// With a LevelLength of 45 this expects 9 coins.
			Assert.Equal(Mathf.RoundToInt(MapManager.Instance.LevelLength * 0.2f), coins.Count);
			// Single also checks that there is exactly one diamond.
			Point diamond = Find<MapElementDiamond>().Single();

			Enter(coins[0]);
			Enter(coins[1]);
			Enter(diamond);
			Assert.Equal(2, ScoreManager.Instance.CoinCount);
			Assert.Equal(1, ScoreManager.Instance.DiamondCount);
			// A collected element leaves the layout, so it is no longer found.
			Assert.Equal(coins.Count - 2, Find<MapElementCoin>().Count);
			Assert.Empty(Find<MapElementDiamond>());
		}

		[Fact]
		public void ABoxBurstsIntoCoinsAndBananasAheadAndABananaKills()
		{
			// at the hardest level a box holds 1 to 3 coins and 2 to 5 bananas
			StartLevel(50);
			Point box = Find<MapElementBox>()[0];
			// Taken before the burst, so that the new coins can be told apart.
			List<Point> coins = Find<MapElementCoin>();
			Enter(box);
			Host.Wait(1f);

			// Except works on distinct tiles: a second coin on a tile that already had one is not
			// counted.
			List<Point> newCoins = Find<MapElementCoin>().Except(coins).ToList();
			// Every banana on the level is counted, so this holds only where the level has none
			// before the box bursts.
			List<Point> bananas = Find<BananaBlocker>();
			Assert.InRange(newCoins.Count, 1, 3);
			Assert.InRange(bananas.Count, 2, 5);
			// Both bounds are included: for a box on row 20, the new items lie on rows 23 to 28.
			Assert.All(newCoins.Concat(bananas), p => Assert.InRange(Row(p) - Row(box), 3, 8));

			Enter(bananas[0]);
			Assert.True(Player.Instance.IsDead);
		}
	}
}
