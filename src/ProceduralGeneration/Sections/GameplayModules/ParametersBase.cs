/*
 * Serializable base for gameplay module parameters, whose ToString returns a fixed label.
 */
using System;

namespace _WildCity.Procedual.Sections.Gameplay
{

	[Serializable]
	public class ParametersBase
	{
		public override string ToString()
		{
			return "Gameplay Module Parameters";
		}
	}
}
