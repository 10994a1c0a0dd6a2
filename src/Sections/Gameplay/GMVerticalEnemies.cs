/*
 * Spawns enemies that travel vertically across the section, one spawner per chosen x position.
 * Positions come from GetPossibleXPositions, and a difficulty-based number of them are picked at
 * random. When every position is used, one spawner and the next in the list share a fixed interval
 * and speed, and the second starts half an interval later. Spawners after a curve wait for that
 * curve to become active and get a fixed prespawn distance. Every spawn point is also passed to
 * the subclass through AddSpawn.
 */
using AdvancedInspector;
using UnityEngine;
using ProceduralToolkit;
using System.Collections.Generic;
using THUtils;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;

namespace _WildCity.Procedual.GameplayModules
{
	[System.Serializable]
	public abstract class GMVerticalEnemies : Sections.Gameplay.GameplayModule<GMVerticalEnemies.ParametersVerticalEnemies>
	{
		[System.Serializable]
		public class ParametersVerticalEnemies : Sections.Gameplay.Parameters
		{
			[RangeValue( 0, 20 )]
			public RangeFloat SpawnTime = new RangeFloat( 2, 5 );
			[RangeValue( 0, 20 )]
			public RangeFloat InitialSpawnDelay = new RangeFloat( 0,0);
			[RangeValue( 0, 50 )]
			public RangeFloat SpeedMultiplier = new RangeFloat( 2, 10 );
		}

		public override int Priority
		{
			get { return 10; } 
		}

		protected enum SpawnFromVertical
		{
			Top,
			Bottom
		}

		[SerializeField] private MovingSpawnGroup _spawnGroup;
		[SerializeField] private SpawnFromVertical _spawnFrom;
		[SerializeField] protected int _spawnDistanceFromStreet = 10;
		[SerializeField] private int _afterCurveSpawnDistance = 6;
		[SerializeField] protected bool _spawnOnlyOnce;
		[SerializeField] private int _spawnOffset;

		/// <summary>
		/// Chooses between all x positions and street-only positions.
		/// </summary>
		protected abstract bool SpawnAlsoOnSidewalk { get; }
		/// <summary>
		/// Switches spawners to curve-triggered spawning.
		/// </summary>
		protected abstract bool IsAfterCurve { get; }

		public override void Generate( ISectionPlacement sectionPlacement )
		{
			List<int> xPositions = GetPossibleXPositions( sectionPlacement );

			// Never asks for more positions than exist.
			List<int> spawnXpositions = xPositions.GetRandomAmount( Mathf.Min( xPositions.Count, DGetRandom( _easy.Amount, _hard.Amount ) ) );

			// -100 keeps both pairing branches below from matching when only some positions are
			// used.
			int lastSpawner = -100;
			if ( spawnXpositions.Count == xPositions.Count )
			{
				// Integer Random.Range excludes the upper bound, so this gives 0 to Count-2 and,
				// with two or more positions, the following index always exists.
				lastSpawner = Random.Range( 0, spawnXpositions.Count - 1 );
			}

			float lastSpawnTimer = 0;
			float lastSpawnSpeed = 0;


			float[] randomSpeedMultiplier = new float[spawnXpositions.Count];
			float maxRandomSpeedMultiplier = 0;

			// Rolled up front so the largest multiplier is known before any after-curve spawner
			// needs it.
			for ( int i = 0; i < spawnXpositions.Count; i++ )
			{
				randomSpeedMultiplier[i] = DGetRandom( _easy.SpeedMultiplier, _hard.SpeedMultiplier );
				maxRandomSpeedMultiplier = Mathf.Max( randomSpeedMultiplier[i], maxRandomSpeedMultiplier );
			}

			for ( int i = 0; i < spawnXpositions.Count; i++ )
			{
				int xPosition = spawnXpositions[i];

				Point spawnPoint = new Point();
				float relDir = 0;

				switch ( _spawnFrom )
				{
					case SpawnFromVertical.Top:
						// Top spawns sit beyond the section end and bottom ones before its start;
						// e.g. length 8 and distance 10 give y 18 or y -10.
						spawnPoint = new Point( xPosition, sectionPlacement.Length + _spawnDistanceFromStreet );
						relDir = 270;
						break;
					case SpawnFromVertical.Bottom:
						spawnPoint = new Point( xPosition, -_spawnDistanceFromStreet );
						relDir = 90;
						break;
				}

				relDir = sectionPlacement.ConvertRelativeToAbsoluteDirection( relDir );

				var carSpawner = new EnemySpawnerSingle();
				carSpawner.Group = _spawnGroup;

				var spawnTime = DGetRange( _easy.SpawnTime, _hard.SpawnTime );
				var initialSpawnTime = DGetRandom( _easy.InitialSpawnDelay, _hard.InitialSpawnDelay );

				var speedMultiplier = randomSpeedMultiplier[i];

				if ( lastSpawner == i )
				{
					// Picks one interval inside the blended range and reuses it for the next
					// spawner.
					float fixedSpawnTime = DGetValue( spawnTime.min, spawnTime.max );

					spawnTime = new RangeFloat( fixedSpawnTime, fixedSpawnTime );

					lastSpawnTimer = fixedSpawnTime;
					initialSpawnTime = 0;

					lastSpawnSpeed = speedMultiplier;
				}
				else if ( lastSpawner + 1 == i )
				{
					// The follower copies the leader's interval and speed and starts half an
					// interval in, e.g. 4 seconds gives a delay of 2.
					spawnTime = new RangeFloat( lastSpawnTimer, lastSpawnTimer );
					speedMultiplier = lastSpawnSpeed;
					initialSpawnTime = lastSpawnTimer/2;
				}

				// The range runs from -(distance + length) + offset to 2, e.g. -18 to 2 for
				// distance 10, length 8 and offset 0.
				carSpawner.Init( relDir, sectionPlacement.SectionDirection, spawnTime, 50, initialSpawnTime, _spawnOnlyOnce, speedMultiplier,
				                 new RangeInt( -_spawnDistanceFromStreet-sectionPlacement.Length+_spawnOffset, 2 ), true, 0f );

				if ( IsAfterCurve )
				{
					// The curve is looked up at the section's start position, and its activation
					// starts this spawner.
					Curve carCurve = CurveMap.Instance.GetCurveForLogicalPosition( sectionPlacement.SectionStartPosition, true );
					carCurve.OnBecomesActive += carSpawner.StartSpawningFromCurve;

					sectionPlacement.AddGameplayElement( spawnPoint, carSpawner, false, true );
					RangeFloat speedRangeForDifficulty = DGetRangeForDifficulty( _easy.SpeedMultiplier, _hard.SpeedMultiplier );

					// The prespawn distance is the section length minus _afterCurveSpawnDistance,
					// e.g. 8 - 6 = 2, and it uses the fastest multiplier rolled for the section.
					carSpawner.SetFixedPrespawnDistance( sectionPlacement.Length - _afterCurveSpawnDistance, maxRandomSpeedMultiplier, _spawnDistanceFromStreet );
				}
				else
				{
					sectionPlacement.AddGameplayElement( spawnPoint, carSpawner, true, true );
				}

				AddSpawn( spawnPoint, _spawnFrom, sectionPlacement );
			}
		}

		/// <summary>
		/// Virtual so that subclasses can narrow or replace the candidate columns.
		/// </summary>
		protected virtual List<int> GetPossibleXPositions( ISectionPlacement sectionPlacement )
		{
			List<int> xPositions;
			if ( SpawnAlsoOnSidewalk )
			{
				xPositions = sectionPlacement.GetAllXPositions();
			}
			else
			{
				xPositions = sectionPlacement.GetStreetXPositions();
			}
			return xPositions;
		}

		protected abstract void AddSpawn( Map.Point point, SpawnFromVertical spawnFrom, ISectionPlacement sectionPlacement );
	}
}
