// Stand-in for MiveRix' UnityUtils, the older name of THUtils' one: the members the game reaches under this name, passed on to THUtils.
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;

namespace MiveRix
{
	public static class UnityUtils
	{
		public static float RandomBetween(this RangeFloat range)
		{
			return THUtils.UnityUtils.RandomBetween(range);
		}

		public static List<T> GetRandomAmount<T>(this List<T> list, int amount)
		{
			return THUtils.UnityUtils.GetRandomAmount(list, amount);
		}

		public static Vector3 Map(Vector3 value, float fromMin, float fromMax, float toMin, float toMax)
		{
			return THUtils.UnityUtils.Map(value, fromMin, fromMax, toMin, toMax);
		}
	}
}
