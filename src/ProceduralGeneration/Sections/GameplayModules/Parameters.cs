/*
 * Adds an Amount range, 0–50 in the inspector, defaulting to 5–10.
 */
using System;
using AdvancedInspector;

namespace _WildCity.Procedual.Sections.Gameplay
{

	[Serializable]
	public class Parameters : ParametersBase
	{
		[RangeValue( 0, 50 )]
		public RangeInt Amount = new RangeInt( 5, 10 );
	}
}
