// Stand-in for UnityEngine.RectTransform: a Transform laid out in its parent's rect by anchors, pivot and size.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 _sizeDelta = new Vector2(100f, 100f);
		private Vector2 _pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin
		{
			get { return _anchorMin; }
			set { ChangeLayout(() => _anchorMin = value); }
		}

		public Vector2 anchorMax
		{
			get { return _anchorMax; }
			set { ChangeLayout(() => _anchorMax = value); }
		}

		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
			set { ChangeLayout(() => _sizeDelta = value); }
		}

		public Vector2 pivot
		{
			get { return _pivot; }
			set { ChangeLayout(() => _pivot = value); }
		}

		// The pivot's position relative to the anchors' reference point; it moves the local position.
		public Vector2 anchoredPosition
		{
			get
			{
				Vector3 local = localPosition;
				return new Vector2(local.x, local.y) - AnchorReference();
			}
			set
			{
				Vector2 local = AnchorReference() + value;
				localPosition = new Vector3(local.x, local.y, localPosition.z);
			}
		}

		// The rectangle in local space, around the pivot.
		public Rect rect
		{
			get
			{
				Rect parentRect = ParentRect();
				float width = parentRect.width * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
				float height = parentRect.height * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
				return new Rect(-_pivot.x * width, -_pivot.y * height, width, height);
			}
		}

		private Rect ParentRect()
		{
			RectTransform parentRect = parent as RectTransform;
			return parentRect != null ? parentRect.rect : new Rect(0f, 0f, 0f, 0f);
		}

		// Where the pivot sits, in the parent's local space, when anchoredPosition is zero.
		private Vector2 AnchorReference()
		{
			Rect parentRect = ParentRect();
			return new Vector2(
				parentRect.x + parentRect.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
				parentRect.y + parentRect.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
		}

		// A change of anchors, pivot or size keeps the anchored position of this rect and of every rect below it.
		private void ChangeLayout(System.Action change)
		{
			List<KeyValuePair<RectTransform, Vector2>> kept = new List<KeyValuePair<RectTransform, Vector2>>();
			CollectAnchoredPositions(this, kept);
			change();
			foreach (KeyValuePair<RectTransform, Vector2> entry in kept)
			{
				entry.Key.anchoredPosition = entry.Value;
			}
		}

		private static void CollectAnchoredPositions(RectTransform rectTransform, List<KeyValuePair<RectTransform, Vector2>> kept)
		{
			kept.Add(new KeyValuePair<RectTransform, Vector2>(rectTransform, rectTransform.anchoredPosition));
			for (int i = 0; i < rectTransform.childCount; i++)
			{
				RectTransform child = rectTransform.GetChild(i) as RectTransform;
				if (child != null)
				{
					CollectAnchoredPositions(child, kept);
				}
			}
		}
	}
}
