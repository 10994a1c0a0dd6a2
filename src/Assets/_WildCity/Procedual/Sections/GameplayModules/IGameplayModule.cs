using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual;

/// <summary>
/// A part of a section's gameplay (enemies, blockers, platforms ...): Init gets the street, Generate places its elements, lowest Priority first.
/// </summary>
public interface IGameplayModule
{
	int Priority { get; }

	/// <summary>
	/// A streetwidth of 0 leaves GameplayModule without a street layout.
	/// </summary>
	void Init( List<Point> streetTiles, int streetwidth = 0 );

	void Generate( ISectionPlacement sectionPlacement );
}
