/*
 * Fills the free player path with turtles, some on a timer and the rest always walkable. If a
 * moving-platforms module is also used in the section, only rows listed in its FreeLines get
 * turtles; otherwise every free-path tile does. The share of timed turtles is rolled once per
 * section from the easy and hard percentage ranges.
 */
using System;
using AdvancedInspector;
using UnityEngine;
using THUtils;
using ProceduralToolkit;
using System.Collections.Generic;
using _WildCity.Map;

namespace _WildCity.Procedual.Sections.Gameplay
{
	[Serializable]
	public class GMTurtlesTimed : GameplayModule<GMTurtlesTimed.ParametersTurtlesTimed>
	{
		public override int Priority
		{
			get { return 500; } 
		}

		[Serializable]
		public class ParametersTurtlesTimed : Parameters
		{
			[RangeValue( 0, 20 )]
			public RangeFloat SafeTime = new RangeFloat( 1, 5 );
			[RangeValue( 0, 20 )]
			public RangeFloat DangerousTime = new RangeFloat( 1, 5 );
			public float DiveAnimOffset = -0.2f;
			public float ShakeAnimOffset = -0.5f;
			public float SurfaceAnimOffset = -0.2f;

			[RangeValue(0, 100 )]
			public RangeFloat TimedPercentage = new RangeFloat( 50, 50 );
		}

		[SerializeField] private GameObject _turtlePrefab;
		[SerializeField] private GameObject _turtleTimedPrefab;

		public override void Generate( ISectionPlacement sectionPlacement )
		{
			List<IGameplayModule> modules = sectionPlacement.GetUsedModules();

			GMMovingPlatforms platformsModule = null;

			// Keeps the first moving-platforms module found; later ones are ignored because the
			// cast runs only while none is set.
			for ( int i = 0; i < modules.Count; i++ )
			{
				var gameplayModule = modules[i];
				if ( platformsModule == null )
				{
					platformsModule = gameplayModule as GMMovingPlatforms;
				}
			}

			float timedPercentage = DGetRandom( _easy.TimedPercentage, _hard.TimedPercentage );

			for ( int j = 0; j < sectionPlacement.GetFreePlayerPath().Count; j++ )
			{
				Point p = sectionPlacement.GetFreePlayerPath()[j];

				if ( platformsModule == null || platformsModule.FreeLines.Contains( p.Y ) )
				{
					// Integer Random.Range returns 0 to 99, so a percentage of 50 makes values
					// 0–49 timed, about half the tiles; 0 never gives a timed turtle and 100
					// always does.
					if ( UnityEngine.Random.Range( 0, 100 ) < timedPercentage )
					{
						// Timed turtles also get a collision entry; their safe and dangerous
						// durations are rolled per turtle, and the animation offsets are blended
						// from the difficulty settings.
						var mapElement = new MapElementTimedTurtle( _turtleTimedPrefab, DGetRandom( _easy.SafeTime, _hard.SafeTime ),
																	DGetRandom( _easy.DangerousTime, _hard.DangerousTime ), DGetValue( _easy.DiveAnimOffset, _hard.DiveAnimOffset ),
						                                            DGetValue( _easy.SurfaceAnimOffset, _hard.SurfaceAnimOffset ), DGetValue( _easy.ShakeAnimOffset, _hard.ShakeAnimOffset ),
						                                            sectionPlacement.SectionDirection );
						sectionPlacement.AddGameplayElement( p, mapElement, true, true );
						sectionPlacement.AddCollisionObject( p, mapElement );
					}
					else
					{
						// A plain turtle is a walkable tile with an unrotated turtle graphic.
						sectionPlacement.AddGameplayElement( p, new MapElementWalkable(), true, true );
						sectionPlacement
							.AddGraphicsElement( p, _turtlePrefab.transform, Direction.D0, false );
					}
				}
			}
		}
	}
}
