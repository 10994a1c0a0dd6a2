// Stand-in for DOTween's shortcut extensions: tweens of the Unity values the game animates (transforms, UI, audio, materials).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Make(target, () => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped, Vector3.Distance);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.LerpUnclamped, Vector3.Distance);
		}

		public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return DOTween.Make(target, () => target.rotation, v => target.rotation = v, endValue, duration, Quaternion.SlerpUnclamped, Quaternion.Angle);
		}

		/// <summary>Turns the target by the given euler angles about its local axes.</summary>
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			// The mode argument is never read, so every call acts as LocalAxisAdd, the only value
			// defined here. Because null stands where the start swap belongs, From throws a
			// NullReferenceException, where DOTween supports From on rotations.
			Quaternion start = Quaternion.identity;
			return new Tweener(target, duration,
				() => start = target.localRotation,
				null,
				t => target.localRotation = start * Quaternion.Euler(endValue * t),
				() => endValue.magnitude);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped, Vector3.Distance);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		/// <summary>Moves the target to endValue while it hops numJumps times, each hop jumpPower high.</summary>
		public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			// DOTween's DOJump returns a Sequence. Here the hops and the move ride one Tweener and
			// one eased progress.
			Vector3 start = Vector3.zero;
			return new Tweener(target, duration,
				() => start = target.position,
				null,
				t =>
				{
					float hop = t * numJumps % 1f;
					Vector3 position = Vector3.LerpUnclamped(start, endValue, t);
					position.y += 4f * jumpPower * hop * (1f - hop);
					target.position = position;
				},
				() => Vector3.Distance(start, endValue));
		}

		/// <summary>Shakes the scale towards punch and back vibrato times, fading out; elasticity is how far it swings past the start (0 to 1).</summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Vector3 start = Vector3.one;
			return new Tweener(target, duration,
				() => start = target.localScale,
				null,
				t =>
				{
					float swing = Mathf.Sin(Mathf.PI * vibrato * t);
					if (swing < 0f)
					{
						swing *= elasticity;
					}
					target.localScale = start + punch * (swing * (1f - t));
				},
				() => punch.magnitude);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
		{
			return DOTween.Make(target, () => target.anchoredPosition.y, v =>
			{
				Vector2 position = target.anchoredPosition;
				position.y = v;
				target.anchoredPosition = position;
			}, endValue, duration, LerpFloat, DistanceFloat);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return DOTween.Make(target, () => target.alpha, v => target.alpha = v, endValue, duration, LerpFloat, DistanceFloat);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return DOTween.Make(target, () => target.color.a, v =>
			{
				Color color = target.color;
				color.a = v;
				target.color = color;
			}, endValue, duration, LerpFloat, DistanceFloat);
		}

		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			return DOTween.Make(target, () => target.volume, v => target.volume = v, endValue, duration, LerpFloat, DistanceFloat);
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return DOTween.Make(target, () => target.color, v => target.color = v, endValue, duration,
				(a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
				(a, b) => Mathf.Abs(b.r - a.r) + Mathf.Abs(b.g - a.g) + Mathf.Abs(b.b - a.b) + Mathf.Abs(b.a - a.a));
		}

		/// <summary>Writes endValue over the text one character after the other.</summary>
		public static Tweener DOText(this Text target, string endValue, float duration)
		{
			string start = string.Empty;
			return new Tweener(target, duration,
				() => start = target.text ?? string.Empty,
				null,
				t =>
				{
					// Every character counts, tags included. DOTween's DOText by default treats
					// rich-text tags whole, so a tag here can show half written.
					int shown = Mathf.Clamp(Mathf.RoundToInt(endValue.Length * t), 0, endValue.Length);
					string rest = start.Length > shown ? start.Substring(shown) : string.Empty;
					target.text = t >= 1f ? endValue : endValue.Substring(0, shown) + rest;
				},
				() => endValue.Length);
		}

		public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration)
		{
			return DOTween.Make(target, () => new Vector2(target.preferredWidth, target.preferredHeight), v =>
			{
				target.preferredWidth = v.x;
				target.preferredHeight = v.y;
			}, endValue, duration, Vector2.LerpUnclamped, Vector2.Distance);
		}

		public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
		{
			return DOTween.Make(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, LerpFloat, DistanceFloat);
		}

		private static float LerpFloat(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		private static float DistanceFloat(float a, float b)
		{
			return Mathf.Abs(b - a);
		}
	}
}
