/*
 * Base for gameplay modules that tune themselves between an easy and a hard parameter set. Each D
 * helper hands both values and the module's difficulty curve to DifficultyManager, so subclasses
 * never blend the values themselves. Init can build a StreetLayout from the section's street
 * tiles, which subclasses then use for border tiles and for the row checks in LineIsFree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using UnityEngine;
using ProceduralToolkit;
using _WildCity.Map;

namespace _WildCity.Procedual.Sections.Gameplay
{
	[Serializable]
	public abstract class GameplayModule<T> : IGameplayModule where T : ParametersBase
	{
	    protected GameplayModule()
	    {
	    }

	    protected enum GMDifficulty
		{
			Easy,
			Hard
		}

		/// <summary>
		/// Views a flat tile list as rows of streetWidth tiles, which requires allTiles to be
		/// ordered row by row.
		/// </summary>
		protected class StreetLayout
		{
			public List<Point> AllTiles;

			public List<Point> LeftBorderTiles = new List<Point>();
			public List<Point> RightBorderTiles = new List<Point>();

			private readonly int _streetWidth;

			/// <summary>
			/// The counter i runs from 1 to streetWidth in each row: the tile at 1 is the left
			/// border, the tile at streetWidth is the right border, and then i resets. E.g. with
			/// width 3 and tiles a–f, a and d are left borders and c and f right borders. A border
			/// tile is kept only where DistanceToLastCurve plus its Y exceeds the minimum; with the
			/// default of -1, any sum of zero or more passes.
			/// </summary>
			public StreetLayout( List<Point> allTiles, int streetWidth, int MinDistanceToLastCurve )
			{
				int i = 0;
				AllTiles = allTiles;
				_streetWidth = streetWidth;
				
				for ( int j = 0; j < allTiles.Count; j++ )
				{
					i++;
					Point p = allTiles[j];
					if ( i == 1 && SectionMap.ContinuousParameters.DistanceToLastCurve + p.Y > MinDistanceToLastCurve)
						LeftBorderTiles.Add( p );
					if ( i == streetWidth )
					{
						if ( SectionMap.ContinuousParameters.DistanceToLastCurve + p.Y > MinDistanceToLastCurve)
							RightBorderTiles.Add( p );
						i = 0;
					}

				}
			}

			public int StreetWidth
			{
				get { return _streetWidth; }
			}

			public List<Point> GetLine( Point point )
			{
				List<Point> line = new List<Point>();

				for ( int i = 0; i < AllTiles.Count; i++ )
				{
					Point p = AllTiles[i];
					if ( p.Y == point.Y )
						line.Add( p );
				}

				return line;
			}

			/// <summary>
			/// Except also drops duplicates, and each list is replaced by a new one.
			/// </summary>
			public void ClearFreePath( List<Point> freePath )
			{
				AllTiles = AllTiles.Except( freePath ).ToList();
				LeftBorderTiles = LeftBorderTiles.Except( freePath ).ToList();
				RightBorderTiles = RightBorderTiles.Except( freePath ).ToList();
			}

			/// <summary>
			/// List.Find returns the default Point when no border tile sits on that row.
			/// </summary>
			public Point GetLeftBorderPoint( Point point )
			{
				return LeftBorderTiles.Find( p => p.Y == point.Y );
			}
			public Point GetRightBorderPoint( Point point )
			{
				return RightBorderTiles.Find( p => p.Y == point.Y );
			}
		}

		[SerializeField] protected T _easy;
		[SerializeField] protected T _hard;

		/// <summary>
		/// A linear curve from (0,0) to (1,1) with a slope of 1 at both ends.
		/// </summary>
		[SerializeField] protected AnimationCurve _difficultyCurve = new AnimationCurve( new Keyframe( 0, 0, 1, 1 ), new Keyframe( 1, 1, 1, 1 ) );

		protected StreetLayout _streetLayout;

		public abstract int Priority { get; }

		/// <summary>
		/// -1 lets border tiles at any non-negative distance from the last curve through.
		/// </summary>
		public virtual int MinDistanceLastCurve
		{
			get { return -1; }
		}

		public abstract void Generate( ISectionPlacement sectionPlacement );

		/// <summary>
		/// With a width of 0 or less, no layout is built and any earlier layout stays in place.
		/// </summary>
		public virtual void Init( List<Point> streetTiles, int streetwidth = 0 )
		{
			if ( streetwidth > 0 )
				_streetLayout = new StreetLayout( streetTiles, streetwidth, MinDistanceLastCurve );
		}

		/// <summary>
		/// Checks the other tiles of the point's row; the point itself is removed first, so its own
		/// occupancy does not count. Without a layout, every line counts as free.
		/// </summary>
		protected bool LineIsFree( Point point, ISectionPlacement sectionPlacement )
		{
			if ( _streetLayout != null )
			{
				List<Point> line = _streetLayout.GetLine( point );

				line.Remove( point );

				for ( int i = 0; i < line.Count; i++ )
				{
					Point p = line[i];
					if ( !sectionPlacement.IsFree( p ) )
						return false;
				}
			}

			return true;
		}

		protected float DGetValue( float min, float max )
		{
			return DifficultyManager.GetValue( min, max, _difficultyCurve );
		}

		protected float DGetRandom( RangeFloat min, RangeFloat max )
		{
			return DifficultyManager.GetRandom( min, max, _difficultyCurve );
		}

		/// <summary>
		/// Blends each end of the range separately; e.g. easy (2,5) and hard (4,10) at a lerp of
		/// 0.5 give (3, 7.5).
		/// </summary>
		protected RangeFloat DGetRangeForDifficulty( RangeFloat min, RangeFloat max )
		{
			float difficultyLerp = DifficultyManager.GetLerp( _difficultyCurve );

			float rangeMin = Mathf.Lerp( min.min, max.min, difficultyLerp );
			float rangeMax = Mathf.Lerp( min.max, max.max, difficultyLerp );

			return new RangeFloat(rangeMin,rangeMax );
		}

		protected int DGetRandom( RangeInt min, RangeInt max )
		{
			return DifficultyManager.GetRandom( min, max, _difficultyCurve );
		}

		protected RangeInt DGetRange( RangeInt min, RangeInt max )
		{
			return DifficultyManager.GetRange( min, max, _difficultyCurve );
		}

		protected RangeFloat DGetRange( RangeFloat min, RangeFloat max )
		{
			return DifficultyManager.GetRange( min, max, _difficultyCurve );
		}

	}
}
