// Stand-in for MiveRix' MonoBehaviourExtensions, the older name of THUtils' ones: the members the game reaches under this name, passed on to THUtils.
using System;
using UnityEngine;

namespace MiveRix
{
	public static class MonoBehaviourExtensions
	{
		public static void DelayExec(this MonoBehaviour behaviour, float delay, Action action, bool autoAdapt = true, bool autoStop = false)
		{
			THUtils.MonoBehaviourExtensions.DelayExec(behaviour, delay, action, autoAdapt, autoStop);
		}

		public static bool Nearly(this float a, float b, float epsilon = 0.0001f)
		{
			return THUtils.MonoBehaviourExtensions.Nearly(a, b, epsilon);
		}

		public static Vector3 SetX(this Vector3 vector, float x)
		{
			return THUtils.MonoBehaviourExtensions.SetX(vector, x);
		}

		public static Vector3 SetY(this Vector3 vector, float y)
		{
			return THUtils.MonoBehaviourExtensions.SetY(vector, y);
		}
	}
}
