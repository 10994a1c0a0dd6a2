// Stand-in for UnityEngine.UI.ScrollRect: a content rect moved inside a view, by code or by a finger's drag; each frame in which the content moved invokes onValueChanged with the normalized position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		private Vector2 _lastContentPosition;
		private Vector2 _pointerStartLocalCursor;
		private Vector2 _contentStartPosition;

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

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, eventData.position, null, out _pointerStartLocalCursor);
			_contentStartPosition = content.anchoredPosition;
		}

		// The content follows the finger as far as it still covers the view; where it is smaller than the view, it
		// stays at the view's left and top edges. There is no elastic overshoot and no inertia.
		public virtual void OnDrag(PointerEventData eventData)
		{
			Vector2 localCursor;
			RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, eventData.position, null, out localCursor);
			content.anchoredPosition = _contentStartPosition + (localCursor - _pointerStartLocalCursor);

			Rect view = ((RectTransform)transform).rect;
			Rect bounds = ContentBoundsInView();
			Vector2 shift = Vector2.zero;
			if (bounds.xMin > view.xMin || bounds.width < view.width)
			{
				shift.x = view.xMin - bounds.xMin;
			}
			else if (bounds.xMax < view.xMax)
			{
				shift.x = view.xMax - bounds.xMax;
			}
			if (bounds.yMax < view.yMax || bounds.height < view.height)
			{
				shift.y = view.yMax - bounds.yMax;
			}
			else if (bounds.yMin > view.yMin)
			{
				shift.y = view.yMin - bounds.yMin;
			}
			content.anchoredPosition += shift;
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
