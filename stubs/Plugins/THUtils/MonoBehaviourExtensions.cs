// Stand-in for THUtils' MonoBehaviourExtensions: delayed calls run as coroutines on the calling behaviour, plus small value helpers.
using System;
using System.Collections;
using UnityEngine;

namespace THUtils
{
	public static class MonoBehaviourExtensions
	{
		/// <summary>
		/// Calls action after delay seconds (at the earliest on the next frame). autoAdapt: count real time, so that the call
		/// still comes while the game is paused or slowed; otherwise game time (Time.timeScale). autoStop: drop the call if
		/// the behaviour is no longer active and enabled when it is due.
		/// </summary>
		public static void DelayExec(this MonoBehaviour behaviour, float delay, Action action, bool autoAdapt = true, bool autoStop = false)
		{
			behaviour.StartCoroutine(Delayed(behaviour, delay, action, autoAdapt, autoStop));
		}

		/// <summary>The same delayed call as DelayExec; the game makes it on its long-lived managers around scene loads.</summary>
		public static void DelayExecSpecial(this MonoBehaviour behaviour, float delay, Action action, bool autoAdapt = true)
		{
			behaviour.DelayExec(delay, action, autoAdapt);
		}

		/// <summary>Calls action right after the next physics step.</summary>
		public static void DelayExecNextFixedUpdate(this MonoBehaviour behaviour, Action action)
		{
			behaviour.StartCoroutine(AfterFixedUpdate(action));
		}

		/// <summary>
		/// Calls action once condition holds (checked now, then every frame); with a maxWait of zero or more, also once that
		/// many seconds have passed (real time with autoAdapt, game time otherwise).
		/// </summary>
		public static void DelayUntil(this MonoBehaviour behaviour, Func<bool> condition, Action action, float maxWait = -1f, bool autoAdapt = true)
		{
			behaviour.StartCoroutine(Until(condition, action, maxWait, autoAdapt));
		}

		public static bool Nearly(this float a, float b, float epsilon = 0.0001f)
		{
			return Math.Abs(a - b) <= epsilon;
		}

		public static Vector3 SetX(this Vector3 vector, float x)
		{
			vector.x = x;
			return vector;
		}

		public static Vector3 SetY(this Vector3 vector, float y)
		{
			vector.y = y;
			return vector;
		}

		/// <summary>Moves the object, and with includeChildren everything below it, onto the named layer.</summary>
		public static void SetLayer(this GameObject gameObject, string layerName, bool includeChildren)
		{
			int layer = LayerMask.NameToLayer(layerName);
			gameObject.layer = layer;
			if (includeChildren)
			{
				foreach (Transform child in gameObject.GetComponentsInChildren<Transform>(true))
				{
					child.gameObject.layer = layer;
				}
			}
		}

		public static T[] THToSingleArray<T>(this T item)
		{
			return new[] { item };
		}

		private static float Clock(bool realTime)
		{
			return realTime ? Time.unscaledTime : Time.time;
		}

		private static IEnumerator Delayed(MonoBehaviour behaviour, float delay, Action action, bool realTime, bool autoStop)
		{
			float start = Clock(realTime);
			do
			{
				yield return null;
			}
			while (Clock(realTime) - start < delay);
			if (autoStop && !behaviour.isActiveAndEnabled)
			{
				yield break;
			}
			action();
		}

		private static IEnumerator AfterFixedUpdate(Action action)
		{
			yield return new WaitForFixedUpdate();
			action();
		}

		private static IEnumerator Until(Func<bool> condition, Action action, float maxWait, bool realTime)
		{
			float start = Clock(realTime);
			while (!condition() && (maxWait < 0f || Clock(realTime) - start < maxWait))
			{
				yield return null;
			}
			action();
		}
	}
}
