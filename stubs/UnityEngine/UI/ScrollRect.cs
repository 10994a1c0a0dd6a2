// Stand-in for UnityEngine.UI.ScrollRect: a content rect moved inside a view; each frame in which the content moved invokes onValueChanged with the normalized position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		private Vector2 _lastContentPosition;

		public RectTransform content { get; set; }

		public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

		// 0 when the content's left or bottom edge is at the view's, 1 when its right or top edge is; the view is
		// the scroll rect's own rect.
		private Vector2 NormalizedPosition
		{
			get
			{
				Rect view = ((RectTransform)transform).rect;
				Rect bounds = ContentBoundsInView();
				return new Vector2(
					Normalized(view.xMin, view.width, bounds.xMin, bounds.width),
					Normalized(view.yMin, view.height, bounds.yMin, bounds.height));
			}
		}

		private static float Normalized(float viewMin, float viewSize, float contentMin, float contentSize)
		{
			if (contentSize <= viewSize)
			{
				return viewMin > contentMin ? 1f : 0f;
			}
			return (viewMin - contentMin) / (contentSize - viewSize);
		}

		private Rect ContentBoundsInView()
		{
			Rect local = content.rect;
			RectTransform view = (RectTransform)transform;
			Vector3 a = view.InverseTransformPoint(content.TransformPoint(new Vector3(local.xMin, local.yMin, 0f)));
			Vector3 b = view.InverseTransformPoint(content.TransformPoint(new Vector3(local.xMax, local.yMax, 0f)));
			return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (content != null)
			{
				_lastContentPosition = content.anchoredPosition;
			}
		}

		protected virtual void LateUpdate()
		{
			if (content == null)
			{
				return;
			}
			Vector2 position = content.anchoredPosition;
			if (position != _lastContentPosition)
			{
				_lastContentPosition = position;
				onValueChanged.Invoke(NormalizedPosition);
			}
		}
	}
}
