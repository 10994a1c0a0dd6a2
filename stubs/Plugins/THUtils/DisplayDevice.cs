// Stand-in for THUtils' DisplayDevice: the screen's pixel density, for measuring touch movement in centimetres.
using UnityEngine;

namespace THUtils
{
	public static class DisplayDevice
	{
		public static float DotsPerCentimeter => Screen.dpi / 2.54f;
	}
}
