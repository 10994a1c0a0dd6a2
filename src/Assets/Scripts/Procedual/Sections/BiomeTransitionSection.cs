/*
 * Zero-length section that marks a biome change. On creation it starts a new curve at its position
 * with the stored biome's default width and adds it to CurveMap. It also sets the shared street
 * width to that width and registers a bridge position with FriendScoreSpawner. SetBiome has to
 * come first, since OnCreateSection reads _biome.
 */
using _WildCity.Procedual.GameplayModules;
using _WildCity.Procedual.GraphicsSections;
using _WildCity.Map;
using Direction = _WildCity.Map.Direction;
using GraphicsSection = _WildCity.Procedual.GraphicsSections.GraphicsSection;
using Point = _WildCity.Map.Point;

namespace _WildCity.Procedual.Sections
{
	public class BiomeTransitionSection : Section
	{
	    private BiomeHolder _biome;

	    public override int Length
	    {
	        get { return 0; }
	    }

	    public void SetBiome(BiomeHolder biome)
	    {
	        _biome = biome;
	    }

	    protected override internal void OnCreateSection()
	    {
	        Curve curve = new Curve(StartPosition, LogicalStartPosition, SectionDirection, _biome.DefaultLevelWidth, _biome);
	        CurveMap.Instance.AddCurve(curve);
	        CurrentCurve = curve;
	        SectionMap.ContinuousParameters.StreetWidth = _biome.DefaultLevelWidth;

	        SectionMap.ContinuousParameters.StreetWidth = _biome.DefaultLevelWidth;
	        THUtils.Singleton<FriendScoreSpawner>.Instance.RegisterBridgePosition(LogicalStartPosition);
	    }

	    public override void Fill(GameplayLayout gameplayLayout, GenericGraphicsLayout genericGraphicsLayout)
	    {
            // Because Length is 0, this loop registers no lanes.
            for (int i = 0; i < Length; i++)
            {
                SectionMapGenerator.RegisterHorizontalLane(LogicalStartPosition + i);
            }
	        base.Fill(gameplayLayout, genericGraphicsLayout);
	    }

        /// <summary>
        /// Returns the park entrance asset, not an instance, when either side of the transition is
        /// the park biome, otherwise null.
        /// </summary>
        public Section GetAfterTransitionSection(BiomeType lastBiome)
	    {
	        if (_biome.BiomeType == BiomeType.Park || lastBiome == BiomeType.Park)
	        {
	            return SectionAtlas.GetCodeSectionByType<ParkEntranceSection>();
	        }

	        return null;
	    }
	}
}
