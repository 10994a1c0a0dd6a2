using System.Collections.Generic;
using System.Linq;
using System.Text;
using _WildCity;
using _WildCity.Enemies;
using _WildCity.Map;
using _WildCity.PowerUp;
using _WildCity.Procedual;
using _WildCity.Procedual.GraphicsSections;
using _WildCity.Procedual.Sections;
using UnityEngine;
using WildCity.Play;
using Xunit;

namespace WildCity.Tests
{
	public class LevelTests : GameTest
	{
		// A level as the menu's play button starts it, with the given seed.
		void StartLevel(int level, int? seed = null)
		{
			StartGame();
			// Loaded after the menu start, as the play button does it.
			LoadLevel(level, seed);
		}

		static void LoadLevel(int level, int? seed)
		{
			// Set before LoadGameLevel so this level and seed are the ones loaded.
			MapManager.StartupParameters = new ProcedualLevelParametersOverride { LevelNumber = level, Seed = seed };
			MapManager.LoadGameLevel();
			// One second for the level to build before it is inspected.
			Host.Wait(1f);
		}

		static MapManager Map
		{
			get { return MapManager.Instance; }
		}

		static Point Tile
		{
			get { return MapManager.GetMapPos(Player.Instance.transform); }
		}

		// The sections in order, then each tile's stack of elements and what lies on it (moving things left out).
		static string Layout()
		{
			StringBuilder text = new StringBuilder();
			foreach (Section section in Map.SectionMap.Sections)
			{
				text.Append(section.GetType().Name).Append(section.LogicalStartPosition).Append(';');
			}
			// Sorted by X then Y so two builds compare equal however the elements are stored.
			foreach (KeyValuePair<Point, MapElement> tile in Map.GameplayLayout.GetElements().OrderBy(t => t.Key.X).ThenBy(t => t.Key.Y))
			{
				text.Append(tile.Key.X).Append(',').Append(tile.Key.Y);
				// From the bottom element up through what stands on it.
				for (MapElement element = tile.Value; element != null; element = element.OnTopOfMe)
				{
					text.Append(' ').Append(element.GetType().Name);
				}
				// The player and enemies move, so leaving them out keeps the string to what the
				// level placed.
				foreach (ICollisionObject thing in tile.Value.CollisionObjectsOnMe.Where(o => !(o is Player) && !(o is EnemyBase)))
				{
					text.Append(' ').Append(thing.GetType().Name);
				}
				text.Append(';');
			}
			return text.ToString();
		}

		// A tile the player can stand on: walkable, no open water, nothing that kills at once (timed tiles open in time).
		static bool Standable(Point point)
		{
			MapElement element = Map.GetMapElementAt(point);
			// Null means no tile there, which also bounds the search in PathToTheEnd.
			if (element == null || element.CollisionObjectsOnMe.Any(o => o is PlayerKillCollisionObject))
			{
				return false;
			}
			// A turtle on top makes water standable; bare water is not.
			if (element is MapElementWater && element.OnTopOfMe == null)
			{
				return false;
			}
			return element.TopMost.IsWalkable || element.TopMost is MapElementBlockerTimed;
		}

		// Whether hops lead from the player's tile to the last row of the level.
		static bool PathToTheEnd()
		{
			Point[] steps = { new Point(1, 0), new Point(-1, 0), new Point(0, 1), new Point(0, -1) };
			// Marking a tile seen when it is queued keeps each tile queued only once.
			HashSet<Point> seen = new HashSet<Point> { Tile };
			Queue<Point> open = new Queue<Point>(seen);
			while (open.Count > 0)
			{
				Point point = open.Dequeue();
				// Logical position LevelLength - 1 is the last row.
				if (Map.CurveMap.GetLogicalPositionForStreetWorldPos(point) >= Map.LevelLength - 1)
				{
					return true;
				}
				foreach (Point next in steps.Select(s => point + s).Where(p => !seen.Contains(p) && Standable(p)))
				{
					seen.Add(next);
					open.Enqueue(next);
				}
			}
			return false;
		}

		[Fact]
		public void TheFirstStartBuildsLevelZeroFromTheStartToTheZooGate()
		{
			StartGame();

			List<Section> sections = Map.SectionMap.Sections;
			Assert.Equal(0, Map.Parameters.LevelNumber);
			Assert.IsType<StartSection>(sections.First());
			Assert.IsType<ZooEscapeSection>(sections.Last());
			for (int i = 1; i < sections.Count; i++)
			{
				// Sections touch end to start: one starting at 10 with length 5 is followed by one
				// starting at 15.
				Assert.Equal(sections[i - 1].LogicalStartPosition + sections[i - 1].Length, sections[i].LogicalStartPosition);
			}
			Assert.Equal(Map.LevelLength, sections.Last().LogicalStartPosition + sections.Last().Length);
			Assert.True(PathToTheEnd());
		}

		[Fact]
		public void TheSameSeedGivesTheSameLevelWithItsCurveParkAndWater()
		{
			StartLevel(15, 3);
			string first = Layout();
			List<Section> sections = Map.SectionMap.Sections;
			Assert.IsType<StartSection>(sections.First());
			Assert.IsType<EndSection>(sections.Last());
			Assert.Contains(sections, s => s is CurveSection);
			Assert.Contains(sections, s => s is TurtleTimedSection);
			Assert.Equal(BiomeType.Park, Map.CurveMap.GetLastCurve().Biome.BiomeType);
			Assert.True(PathToTheEnd());

			LoadLevel(15, 3);
			Assert.Equal(first, Layout());
			LoadLevel(15, 4);
			// A different seed must change the string, so the match above is not a fixed layout.
			Assert.NotEqual(first, Layout());
		}

		[Fact]
		public void ATapHopsARowOnASwipeATileAsideAndABlockerRefusesTheJump()
		{
			StartGame();
			int stamina = PlayerInventory.SelectedAnimalInfo.Stamina;

			Run("tap");
			Assert.Equal(new Point(0, 0), Tile);
			// The score counts rows reached: row 0 gives 1, row 3 gives 4.
			Assert.Equal(1, ScoreManager.Instance.ScoreLevel);
			Run("tap");
			Run("tap");
			Run("tap");
			Assert.Equal(new Point(3, 0), Tile);

			// the blocker of the first blocker row stands right ahead
			Assert.False(Map.IsWalkable(new Point(4, 0)));
			Run("tap");
			// The refused hop keeps both the tile and the score.
			Assert.Equal(new Point(3, 0), Tile);
			Assert.Equal(4, ScoreManager.Instance.ScoreLevel);

			// A left swipe moves +1 in Y and a down swipe -1 in X: X runs along the level, Y
			// across it.
			Run("swipe left");
			Assert.Equal(new Point(3, 1), Tile);
			Run("swipe down");
			Assert.Equal(new Point(2, 1), Tile);
			Run("tap");
			Run("tap");
			Assert.Equal(new Point(4, 1), Tile);
			Assert.Equal(5, ScoreManager.Instance.ScoreLevel);
			// Five for the five rows reached, though the player moved eight times.
			Assert.Equal(stamina - 5, PlayerInventory.SelectedAnimalInfo.Stamina);
		}

		[Fact]
		public void ACarDrivingIntoThePlayerKillsIt()
		{
			StartLevel(15);
			// the powerup tutorial holds the player until the dash is used: it dashes over the first blocker row,
			// then a hop lands on the first lane of the cars' section
			Run("click Powerup");
			Run("tap");
			Point lane = Tile;
			Assert.IsType<GroupSection>(Map.SectionMap.GetSectionForLogicalPosition(lane.X));

			MovingEnemyBase killer = null;
			// Records the enemy nearest the player at the moment of death.
			Player.Instance.Died += () => killer = Object.FindObjectsOfType<MovingEnemyBase>()
				.OrderBy(e => Vector3.Distance(e.transform.position, Player.Instance.transform.position)).First();
			// Up to 20 waits of 0.5 s, 10 s in all, stopping once the death is seen.
			for (int i = 0; i < 20 && killer == null; i++)
			{
				Run("wait 0.5");
			}

			Assert.True(Player.Instance.IsDead);
			Assert.Equal(lane, Tile);
			Assert.IsAssignableFrom<Car>(killer);
			Assert.True(Vector3.Distance(killer.transform.position, Player.Instance.transform.position) < 1.5f);
		}

		[Fact]
		public void TheAnimalsOfALaneStartSpreadAlongIt()
		{
			StartGame();

			// level 0's lanes of zebras: the ones sent ahead at the start each stand on a tile of their own
			List<IGrouping<int, MovingEnemyBase>> lanes = Object.FindObjectsOfType<MovingEnemyBase>()
				.GroupBy(e => Mathf.RoundToInt(e.transform.position.x)).ToList();
			Assert.NotEmpty(lanes);
			foreach (IGrouping<int, MovingEnemyBase> lane in lanes)
			{
				Assert.True(lane.Count() > 1);
				Assert.Equal(lane.Count(), lane.Select(e => Mathf.RoundToInt(e.transform.position.z)).Distinct().Count());
			}
		}

		[Fact]
		public void OpenWaterDrownsThePlayerATurtleCarriesIt()
		{
			StartLevel(15, 3);
			Run("click Powerup");
			List<KeyValuePair<Point, MapElement>> water = Map.GameplayLayout.GetElements().Where(t => t.Value is MapElementWater).ToList();
			Point turtle = water.First(t => t.Value.OnTopOfMe is MapElementWalkable).Key;
			Point open = water.First(t => t.Value.OnTopOfMe == null).Key;

			// Stepping on is simulated directly at the tile, not by hopping there.
			Map.CollisionManualEnter(Player.Instance, turtle);
			Assert.False(Player.Instance.IsDead);
			Map.CollisionManualEnter(Player.Instance, open);
			Assert.True(Player.Instance.IsDead);
			Assert.True(RescueRingMarker.Instance.WaterSplashParticles.isPlaying);
		}

		[Fact]
		public void ATimedSewerKillsWhoStepsOnItWhileItIsOpen()
		{
			StartLevel(15);
			Run("click Powerup");
			Point tile = Map.GameplayLayout.GetElements().First(t => t.Value.CollisionObjectsOnMe.Any(o => o is MapElementPlayerKillTimed)).Key;
			MapElementPlayerKillTimed sewer = Map.GetMapElementAt(tile).CollisionObjectsOnMe.OfType<MapElementPlayerKillTimed>().Single();

			// Up to 5 s for the sewer to close; it is then stepped on while safe.
			for (int i = 0; i < 50 && sewer.Dangerous; i++)
			{
				Run("wait 0.1");
			}
			Map.CollisionManualEnter(Player.Instance, tile);
			Assert.False(Player.Instance.IsDead);
			// Left again so the next step on it counts as a new entry.
			Map.CollisionManualLeave(Player.Instance, tile);

			for (int i = 0; i < 50 && !sewer.Dangerous; i++)
			{
				Run("wait 0.1");
			}
			Map.CollisionManualEnter(Player.Instance, tile);
			Assert.True(Player.Instance.IsDead);
			// A sewer death plays the same splash as drowning.
			Assert.True(RescueRingMarker.Instance.WaterSplashParticles.isPlaying);

			// once the view's bottom edge has passed them by five rows, the sewer's lids and the first timed blocker's
			// objects (on a row before it) go back to the pool
			MapElementBlockerTimed blocker = Map.GameplayLayout.GetElements().OrderBy(t => t.Key.X).Select(t => t.Value.TopMost as MapElementBlockerTimed).First(b => b != null);
			GameObject[] pooled =
			{
				(GameObject)SceneParts.Get(sewer, "_dangerousObject"), (GameObject)SceneParts.Get(sewer, "_safeObject"),
				(GameObject)SceneParts.Get(blocker, "_blockObject"), (GameObject)SceneParts.Get(blocker, "_safeObject")
			};
			// The bottom edge is set five rows past the sewer's row.
			Map.GameplayLayout.BottomMoved(Map.CurveMap.GetLogicalPositionForStreetWorldPos(tile) + 5);
			Assert.All(pooled, go => Assert.False(go.activeSelf));
		}

		[Fact]
		public void AnElephantJoinsACarLaneFromItsOtherSide()
		{
			// level 30, seed 1: an elephant comes along the first car lane (row 8)
			StartLevel(30, 1);
			List<MovingEnemyBase> lane = Object.FindObjectsOfType<MovingEnemyBase>().Where(e => Mathf.RoundToInt(e.transform.position.x) == 8).ToList();
			MovingEnemyBase elephant = lane.First(e => e.name.StartsWith("Elephant"));
			MovingEnemyBase car = lane.First(e => e is Car);

			// where each set out: beside the street, heading across it, the elephant from the side the cars drive to
			float elephantFrom = elephant.transform.position.z - elephant.DistanceAxis.z * elephant.DistanceTraveled;
			float carFrom = car.transform.position.z - car.DistanceAxis.z * car.DistanceTraveled;
			// A negative product means it set out on the side opposite its heading, e.g. from z =
			// -6 heading +z.
			Assert.True(elephantFrom * elephant.DistanceAxis.z < 0);
			Assert.True(carFrom * car.DistanceAxis.z < 0);
			// Opposite signs: the two set out from opposite sides.
			Assert.True(elephantFrom * carFrom < 0);
		}
	}
}
