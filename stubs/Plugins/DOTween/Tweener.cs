// Stand-in for DOTween's Tweener: animates one value from where it starts to an end value, eased, optionally looping or at a fixed speed.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public class Tweener : Tween
	{
		private readonly Action _captureStart;
		private readonly Action _swapToFrom;
		private readonly Action<float> _apply;
		private readonly Func<float> _distance;
		internal int loops = 1;
		internal bool speedBased;
		internal Ease ease = Ease.OutQuad;
		internal AnimationCurve easeCurve;
		private bool _startKnown;

		/// <param name="captureStart">reads the start value from the target</param>
		/// <param name="swapToFrom">makes the current value the end and jumps to the given end (From); null where From is not offered</param>
		/// <param name="apply">writes the value at an eased progress, 0 at the start, 1 at the end</param>
		/// <param name="distance">how far start and end lie apart, for speed-based tweens</param>
		internal Tweener(Object target, float duration, Action captureStart, Action swapToFrom, Action<float> apply, Func<float> distance)
			: base(target, duration)
		{
			_captureStart = captureStart;
			_swapToFrom = swapToFrom;
			_apply = apply;
			_distance = distance;
		}

		internal override float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

		internal void MakeFrom()
		{
			_swapToFrom();
			_startKnown = true;
		}

		protected override void OnStartup()
		{
			if (!_startKnown)
			{
				_captureStart();
				_startKnown = true;
			}
			if (speedBased)
			{
				duration = duration > 0f ? _distance() / duration : 0f;
			}
		}

		internal override void Render(float time, bool withCallbacks)
		{
			float progress;
			if (duration <= 0f || time >= FullDuration)
			{
				progress = 1f;
			}
			else
			{
				progress = time % duration / duration;
			}
			_apply(Evaluate(progress));
		}

		private float Evaluate(float t)
		{
			if (easeCurve != null)
			{
				float curveLength = easeCurve.length > 0 ? easeCurve[easeCurve.length - 1].time : 1f;
				return easeCurve.Evaluate(t * curveLength);
			}
			switch (ease)
			{
				case Ease.Linear:
					return t;
				case Ease.InOutSine:
					return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
				case Ease.InBack:
					const float overshoot = 1.70158f;
					return t * t * ((overshoot + 1f) * t - overshoot);
				default:
					return -t * (t - 2f);
			}
		}
	}
}
