/*
 * Supplies a biome's meshes and prefab sections, and fills stretches of a level with randomly
 * chosen graphics sections. Four serialized section lists (outer and inner, straight and curved)
 * are wrapped in random buckets the first time GetSections runs. GetSections takes a curve piece
 * first when one is asked for, then draws straight pieces until the remaining length is used up.
 * It shuffles those, appends the curve piece last and reports where the next stretch should start.
 * IsCompatible limits the biome to levels from a set number onward.
 */
using System.Linq;
using ProceduralToolkit;
using UnityEngine;
using System.Collections.Generic;

namespace _WildCity.Procedual.GraphicsSections
{
	public class BiomeHolder : ScriptableObject
	{
		/// <summary>
		/// Random bucket that also remembers which item counts as the shortest, so callers can fall
		/// back to it when nothing fits.
		/// </summary>
		private class GraphicsSectionBucket : RandomBucket<GraphicsSection>
		{
			public readonly int ShortestItemLength;
			public readonly GraphicsSection ShortestGraphicsSection;

			public GraphicsSectionBucket(IList<GraphicsSection> possibleItems) :
				base(2, true, possibleItems)
			{
				// The first list entry is taken as the shortest, so each serialized list must keep
				// its shortest section first; an empty list makes First throw here.
				ShortestGraphicsSection = possibleItems.First();
				ShortestItemLength = ShortestGraphicsSection.Length;
			}
		}

		[SerializeField] private string _folderName;

		[SerializeField, HideInInspector] private List<GraphicsSection> _outerSections;
		[SerializeField, HideInInspector] private List<GraphicsSection> _innerSections;
		[SerializeField, HideInInspector] private List<GraphicsSection> _outerCurveSections;
		[SerializeField, HideInInspector] private List<GraphicsSection> _innerCurveSections;

		[SerializeField] private Mesh _defaultGroundMesh;
		[SerializeField] private Mesh _streetMesh;
		[SerializeField] private VaryingLengthMesh _sidewalkMesh;
		[SerializeField] private int _defaultLevelWidth;
		[SerializeField] private int _minHorizontalSectionDistance;

		[SerializeField] private GraphicsSectionBehaviour _startSection;
		[SerializeField] private GraphicsSectionBehaviour _levelendSection;
		[SerializeField] private GraphicsSectionBehaviour _curveGraphicsSection;

		[SerializeField] private GraphicsSectionBehaviour _transitionSection;

		[SerializeField] private BiomeType _biomeType;
		[SerializeField] private int _appearFromLevel;

		/// <summary>
		/// These are not serialized, so they start null on a fresh load and GetSections rebuilds
		/// them through Initialize.
		/// </summary>
		private GraphicsSectionBucket _outerSectionBucket;
		private GraphicsSectionBucket _innerSectionBucket;
		private GraphicsSectionBucket _outerCurveSectionBucket;
		private GraphicsSectionBucket _innerCurveSectionBucket;
		private bool _isInitialized;

		public Mesh DefaultGroundMesh
		{
			get { return _defaultGroundMesh; }
		}

		public VaryingLengthMesh SidewalkMesh
		{
			get { return _sidewalkMesh; }
		}

		public int DefaultLevelWidth
		{
			get { return _defaultLevelWidth; }
		}

		public GraphicsSectionBehaviour StartSection
		{
			get { return _startSection; }
		}

		public GraphicsSectionBehaviour LevelendSection
		{
			get { return _levelendSection; }
		}

		public GraphicsSectionBehaviour CurveGraphicsSection
		{
			get { return _curveGraphicsSection; }
		}

		public int MinHorizontalSectionDistance
		{
			get { return _minHorizontalSectionDistance; }
		}

		public GraphicsSectionBehaviour TransitionSection
		{
			get { return _transitionSection; }
		}

		public BiomeType BiomeType
		{
			get { return _biomeType; }
		}

		public Mesh StreetMesh
		{
			get { return _streetMesh; }
		}

		public List<GraphicsSection> GetSections( int length, int logicalPosition, Curve nextCurve, bool isInner, bool isCurve,out int nextSpawnPosition )
		{
			// Lazy build that runs on the first request after any bucket is missing.
			if ( _outerSectionBucket == null || _innerSectionBucket == null || _outerCurveSectionBucket == null ||
				 _innerCurveSectionBucket == null )
			{
				Initialize();
			}

			GraphicsSection curveSection = null;

			// Starts as the end of the requested stretch; the curve branches push it further by
			// the curve widths.
			nextSpawnPosition = logicalPosition + length;

			if ( isCurve )
			{
				if ( isInner )
				{
					bool foundSectionFittingWith;
					curveSection = GetSectionShorterThan( _innerCurveSectionBucket, length, out foundSectionFittingWith );

					// When even the shortest inner curve is longer than the stretch, a ground-only
					// curve of exactly the stretch length is made instead, which leaves length at
					// 0 so no straight sections follow.
					if ( !foundSectionFittingWith )
						curveSection = CreateEmptyCurveSection( length );

					length -= curveSection.Length;
					// Inner curves also skip the width of the following curve.
					nextSpawnPosition += curveSection.Width + nextCurve.Width;
				}
				else
				{
					// There is no fallback here: if nothing fits, the shortest outer curve is
					// used, length may go negative and the straight loop is skipped.
					curveSection = GetSectionShorterThan( _outerCurveSectionBucket, length );
					length -= curveSection.Length;
					nextSpawnPosition += curveSection.Width;
				}
			}

			var sections = new List<GraphicsSection>();

			// Each pick is at most the remaining length, unless the remainder is below the
			// shortest item, in which case the shortest is added and the total overshoots; e.g.
			// remaining 5 with items of 2 and 4: picking 4 leaves 1, the shortest (2) then leaves
			// -1 and the loop ends.
			while ( length > 0 )
			{
				GraphicsSection graphicsSection = GetSectionShorterThan( isInner ? _innerSectionBucket : _outerSectionBucket, length );
				sections.Add( graphicsSection );
				length -= graphicsSection.Length;
			}

			// Only the straight pieces are shuffled; the curve piece is appended afterwards, so it
			// always ends the list.
			sections.Shuffle();

			if ( curveSection != null )
			{
				sections.Add( curveSection );
			}

			return sections;
		}

		/// <summary>
		/// Fallback inner curve whose only component is the biome's default ground mesh.
		/// </summary>
		private GraphicsSection CreateEmptyCurveSection( int length )
		{
			var curveGrassComponent = new GraphicsSectionComponent();
			curveGrassComponent.ManualSetup( _defaultGroundMesh, GraphicsSectionComponent.GraphicsComponentType.Ground );

			var curveWithEmptySection = new GraphicsSection( "generic Curve", length, length, true, GraphicSectionType.Inner );

			curveWithEmptySection.SetComponents( new List<GraphicsSectionComponent> { curveGrassComponent } );
			return curveWithEmptySection;
		}

		private void Initialize()
		{
			_outerSectionBucket = new GraphicsSectionBucket( _outerSections );
			_innerSectionBucket = new GraphicsSectionBucket( _innerSections );
			_outerCurveSectionBucket = new GraphicsSectionBucket( _outerCurveSections );
			_innerCurveSectionBucket = new GraphicsSectionBucket( _innerCurveSections );
			_isInitialized = true;
		}

		public bool IsCompatible( ProcedualLevelParameters parameters)
		{
			// The biome is available from _appearFromLevel onward, inclusive.
			return parameters.LevelNumber >= _appearFromLevel;
		}

		private static GraphicsSection GetSectionShorterThan( GraphicsSectionBucket sectionBucket, int maxLength )
		{
			bool foundFittingSection;
			return GetSectionShorterThan( sectionBucket, maxLength, out foundFittingSection );
		}

		/// <summary>
		/// Despite the name, this accepts a length equal to maxLength. Below the shortest length it
		/// reports failure and returns the shortest section anyway. Otherwise it keeps drawing from
		/// the bucket until an item no longer than maxLength comes out; e.g. maxLength 3 with items
		/// of 2, 4 and 6 redraws until a 2 appears.
		/// </summary>
		private static GraphicsSection GetSectionShorterThan( GraphicsSectionBucket sectionBucket, int maxLength, out bool foundFittingSection )
		{
			if ( maxLength < sectionBucket.ShortestItemLength )
			{
				foundFittingSection = false;
				return sectionBucket.ShortestGraphicsSection;
			}

			foundFittingSection = true;

			GraphicsSection graphicsSection;
			do
			{
				graphicsSection = sectionBucket.Next;
			} while ( graphicsSection.Length > maxLength );

			return graphicsSection;
		}
	}
}
