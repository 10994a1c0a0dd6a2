// Stand-in for the G library's Colors: colour helpers.
using UnityEngine;

namespace G
{
	public static class Colors
	{
		public static Color WithAlpha(Color color, float alpha)
		{
			color.a = alpha;
			return color;
		}
	}
}
