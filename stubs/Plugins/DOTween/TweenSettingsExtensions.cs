// Stand-in for DOTween's settings extensions: chained calls that set how a tween plays, and build sequences.
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T tweener, Ease ease) where T : Tweener
		{
			tweener.ease = ease;
			tweener.easeCurve = null;
			return tweener;
		}

		/// <summary>Eases along the curve, its time axis stretched over the tween's duration.</summary>
		public static T SetEase<T>(this T tweener, AnimationCurve curve) where T : Tweener
		{
			tweener.easeCurve = curve;
			return tweener;
		}

		/// <summary>Plays the tween loops times, each time from its start again; -1 loops for ever.</summary>
		public static T SetLoops<T>(this T tweener, int loops) where T : Tweener
		{
			tweener.loops = loops;
			return tweener;
		}

		/// <summary>Takes the duration given at creation as a speed, in units per second.</summary>
		public static T SetSpeedBased<T>(this T tweener) where T : Tweener
		{
			tweener.speedBased = true;
			return tweener;
		}

		/// <summary>With isIndependentUpdate the tween plays on real time, untouched by Time.timeScale.</summary>
		public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
		{
			tween.isIndependentUpdate = isIndependentUpdate;
			return tween;
		}

		/// <summary>Sends the target to the given end value at once and tweens it back to where it was.</summary>
		public static T From<T>(this T tweener) where T : Tweener
		{
			tweener.MakeFrom();
			return tweener;
		}

		public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
		{
			tween.onComplete = action;
			return tween;
		}

		public static Sequence Append(this Sequence sequence, Tween tween)
		{
			sequence.AppendTween(tween);
			return sequence;
		}

		public static Sequence AppendInterval(this Sequence sequence, float interval)
		{
			sequence.AppendInterval(interval);
			return sequence;
		}

		public static Sequence AppendCallback(this Sequence sequence, TweenCallback callback)
		{
			sequence.AppendCallback(callback);
			return sequence;
		}

		/// <summary>Plays the tween from the given time of the sequence, beside whatever else plays then.</summary>
		public static Sequence Insert(this Sequence sequence, float atPosition, Tween tween)
		{
			sequence.AddTween(atPosition, tween);
			return sequence;
		}
	}
}
