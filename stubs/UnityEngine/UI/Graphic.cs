// Stand-in for UnityEngine.UI.Graphic: a UI element's colour and raycast flag; nothing is drawn, so the dirty marks have nothing to rebuild.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private Coroutine _crossFade;

		public virtual Color color { get; set; } = Color.white;

		public virtual bool raycastTarget { get; set; } = true;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public virtual void SetVerticesDirty()
		{
		}

		public virtual void SetMaterialDirty()
		{
		}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}

		// Fades the alpha of the colour to the target over the duration (at once when the duration is zero
		// or the graphic is inactive), on the scaled or the unscaled clock.
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			if (_crossFade != null)
			{
				StopCoroutine(_crossFade);
				_crossFade = null;
			}
			if (duration <= 0f || !isActiveAndEnabled)
			{
				SetAlpha(alpha);
				return;
			}
			_crossFade = StartCoroutine(CrossFade(color.a, alpha, duration, ignoreTimeScale));
		}

		private IEnumerator CrossFade(float from, float to, float duration, bool ignoreTimeScale)
		{
			float elapsed = 0f;
			while (elapsed < duration)
			{
				elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				SetAlpha(Mathf.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
				yield return null;
			}
			_crossFade = null;
		}

		private void SetAlpha(float alpha)
		{
			Color c = color;
			c.a = alpha;
			color = c;
		}
	}
}
