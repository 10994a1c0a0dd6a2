// Stand-in for THUtils' UnityUtils: random picks from ranges and lists, linear mapping, scrolling a list to an item, readable durations.
using System;
using System.Collections.Generic;
using System.Text;
using AdvancedInspector;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace THUtils
{
	public static class UnityUtils
	{
		/// <summary>A random whole number from min up to max; max itself only when maxInclusive.</summary>
		public static int RandomBetween(this RangeInt range, bool maxInclusive = false)
		{
			return UnityEngine.Random.Range(range.min, maxInclusive ? range.max + 1 : range.max);
		}

		public static float RandomBetween(this RangeFloat range)
		{
			return UnityEngine.Random.Range(range.min, range.max);
		}

		/// <summary>Up to amount different items of the list, picked at random.</summary>
		public static List<T> GetRandomAmount<T>(this List<T> list, int amount)
		{
			List<T> pool = new List<T>(list);
			int count = Mathf.Min(amount, pool.Count);
			for (int i = 0; i < count; i++)
			{
				int j = UnityEngine.Random.Range(i, pool.Count);
				T picked = pool[j];
				pool[j] = pool[i];
				pool[i] = picked;
			}
			pool.RemoveRange(count, pool.Count - count);
			return pool;
		}

		/// <summary>Maps value from the range fromMin..fromMax onto toMin..toMax (not clamped).</summary>
		public static float Map(this float value, float fromMin, float fromMax, float toMin, float toMax)
		{
			return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
		}

		public static Vector3 Map(Vector3 value, float fromMin, float fromMax, float toMin, float toMax)
		{
			return new Vector3(
				value.x.Map(fromMin, fromMax, toMin, toMax),
				value.y.Map(fromMin, fromMax, toMin, toMax),
				value.z.Map(fromMin, fromMax, toMin, toMax));
		}

		/// <summary>Scrolls the content vertically so that the target sits offset units above the content's anchor, at once or over duration seconds.</summary>
		public static void ForceScrollTo(ScrollRect scrollRect, Transform target, int offset, float duration = 0f)
		{
			RectTransform content = scrollRect.content;
			float y = offset - content.InverseTransformPoint(target.position).y;
			if (duration > 0f)
			{
				content.DOAnchorPosY(y, duration);
			}
			else
			{
				Vector2 position = content.anchoredPosition;
				position.y = y;
				content.anchoredPosition = position;
			}
		}

		/// <summary>A duration such as "1d 2h 5m 30s": from its largest non-zero unit down to minutes, or seconds with addSec; zero units inside it only with showZeroValues.</summary>
		public static string ToReadable(this TimeSpan span, bool addSec = true, bool showZeroValues = true)
		{
			int[] amounts = { span.Days, span.Hours, span.Minutes, span.Seconds };
			string[] units = { "d", "h", "m", "s" };
			int last = addSec ? 3 : 2;
			int first = 0;
			while (first < last && amounts[first] == 0)
			{
				first++;
			}
			StringBuilder text = new StringBuilder();
			for (int i = first; i <= last; i++)
			{
				if (amounts[i] == 0 && i != first && !showZeroValues)
				{
					continue;
				}
				if (text.Length > 0)
				{
					text.Append(' ');
				}
				text.Append(amounts[i]).Append(units[i]);
			}
			return text.ToString();
		}
	}
}
