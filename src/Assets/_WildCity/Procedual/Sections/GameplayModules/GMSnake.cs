/*
 * Places snakes that cross the street along rows, each starting from a random left or right border
 * tile. For each attempt it checks that the rest of that row is free and that no other snake
 * already uses the row. It then registers a patrolling spawner and a trail mesh spanning the
 * street width. Attempts that fail these checks are dropped rather than retried, so fewer snakes
 * than the rolled amount can appear. The border tiles come from the street layout built in Init,
 * which must have been given a positive street width.
 */
using System;
using AdvancedInspector;
using System.Collections.Generic;
using THUtils;
using UnityEngine;
using SnakeParameters = _WildCity.Enemies.Snake.SnakeParameters;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;
using ProceduralToolkit;

namespace _WildCity.Procedual.Sections.Gameplay
{
	[Serializable]
	public class GMSnake : GameplayModule<GMSnake.ParametersSnake>
	{
		public override int Priority
		{
			get { return 10; }
		}

		[Serializable]
		public class ParametersSnake : Parameters
		{
			[RangeValue(1, 6)]
			public RangeFloat SnakeLength;
			public float SpeedMultiplier = 1f;
			public float PauseDuration = 0.5f;
		}

		[SerializeField] private MovingSpawnGroup _snakeSpawnGroup;
		[SerializeField] private VaryingLengthMesh _trailMesh;

		public override void Generate( ISectionPlacement sectionPlacement )
		{
			int snakeAmount = DifficultyManager.GetRandom( _easy.Amount, _hard.Amount, _difficultyCurve );
			List<int> usedYPositions = new List<int>();


			for ( int i = 0; i < snakeAmount; i++ )
			{
				var spawnPoint = new Point();
				Point leftPoint = _streetLayout.LeftBorderTiles.GetRandom();
				Point rightPoint = _streetLayout.RightBorderTiles.GetRandom();

				// Even split between the sides; a left start faces 180 degrees and a right start
				// 0, both relative to the section.
				SpawnFrom side = RandomE.Chance( 0.5f ) ? SpawnFrom.Right : SpawnFrom.Left;

				float relDir = 0;

				switch ( side )
				{
					case SpawnFrom.Left:
						spawnPoint = leftPoint;
						relDir = 180;
						break;
					case SpawnFrom.Right:
						spawnPoint = rightPoint;
						relDir = 0;
						break;
				}

				// One less than the street width; the trail mesh below is requested at length + 1,
				// the full width, e.g. width 5 gives a snake length of 4 and a trail of 5.
				var length = _streetLayout.StreetWidth - 1;

				float absDir = sectionPlacement.ConvertRelativeToAbsoluteDirection( relDir );

				if ( LineIsFree( spawnPoint, sectionPlacement ) && !usedYPositions.Contains( spawnPoint.Y ) )
				{

					usedYPositions.Add( spawnPoint.Y );

					float speedMult = DGetValue( _easy.SpeedMultiplier, _hard.SpeedMultiplier );

					// The last argument tells the snake it starts on the right.
					var snakeParameters = new SnakeParameters( length, speedMult, DGetValue( _easy.PauseDuration, _hard.PauseDuration ), DGetRandom( _easy.SnakeLength, _hard.SnakeLength ),
													 side == SpawnFrom.Right );

					var snakeSpawner = new PatrolingEnemySpawner<SnakeParameters>( snakeParameters );

					snakeSpawner.Group = _snakeSpawnGroup;

					snakeSpawner.Init( absDir, sectionPlacement.SectionDirection, new RangeFloat( 1, 2 ), int.MaxValue, 1.0f, true, speedMult,
					                   new RangeInt( 0, 0 ), false, 0 );

					sectionPlacement.AddGameplayElement( spawnPoint, snakeSpawner, true, true );

					// The trail direction comes from the relative angle: D0 for a right start,
					// D180 for a left one.
					sectionPlacement.AddGraphicsElement( spawnPoint, _trailMesh.GetMesh( length + 1 ),
					                                     ( ( MonoBehaviourExtensions.Nearly( relDir, 0, float.Epsilon ) ) ? Direction.D0 : Direction.D180 ) );
				}
			}
		}

		private enum SpawnFrom
		{
			Left,
			Right
		}
	}
}
