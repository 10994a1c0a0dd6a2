// Stand-in for DOTween's DOTween class: creates sequences and generic tweens, and plays every live tween on the frame loop.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		private static readonly List<Tween> _tweens = new List<Tween>();
		private static DOTweenComponent _component;

		// A fresh engine plays none of the old engine's tweens.
		static DOTween()
		{
			Host.EngineReset += () => _tweens.Clear();
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Make(null, () => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => Mathf.Abs(b - a));
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Make(null, () => getter(), v => setter(v), endValue, duration, (a, b, t) => (int)System.Math.Round(a + (b - a) * (double)t), (a, b) => Mathf.Abs(b - a));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Make(null, () => getter(), v => setter(v), endValue, duration, Vector3.LerpUnclamped, Vector3.Distance);
		}

		/// <summary>A tween of one value of any kind: read with get, written with set, blended with lerp.</summary>
		internal static Tweener Make<T>(Object target, System.Func<T> get, System.Action<T> set, T endValue, float duration, System.Func<T, T, float, T> lerp, System.Func<T, T, float> distance)
		{
			T start = default(T);
			T end = endValue;
			return new Tweener(target, duration,
				() => start = get(),
				() =>
				{
					start = end;
					end = get();
					set(start);
				},
				t => set(lerp(start, end, t)),
				() => distance(start, end));
		}

		internal static void Register(Tween tween)
		{
			if (_component == null)
			{
				GameObject holder = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(holder);
				_component = holder.AddComponent<DOTweenComponent>();
			}
			_tweens.Add(tween);
		}

		/// <summary>Kills the live tweens that play on this target; complete puts each at its end first, with its callbacks.</summary>
		internal static int Kill(Object target, bool complete)
		{
			int count = 0;
			foreach (Tween tween in _tweens.ToArray())
			{
				if (!tween.killed && !tween.isSequenced && ReferenceEquals(tween.target, target))
				{
					tween.Kill(complete);
					count++;
				}
			}
			return count;
		}

		internal static void Update()
		{
			foreach (Tween tween in _tweens.ToArray())
			{
				if (!tween.killed && !tween.isSequenced)
				{
					tween.Advance(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
				}
			}
			_tweens.RemoveAll(tween => tween.killed || tween.isSequenced);
		}
	}

	/// <summary>The hidden object that plays the tweens each frame.</summary>
	internal sealed class DOTweenComponent : MonoBehaviour
	{
		private void Update()
		{
			DOTween.Update();
		}
	}
}
