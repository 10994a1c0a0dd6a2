/*
 * Scrolls the shop vertically to the lives, gold or chest section.
 */
using THUtils;
using UnityEngine;
using UnityEngine.UI;

public class ShopScroller : Singleton<ShopScroller>
{
	[SerializeField] ScrollRect _scrollRect;
	[SerializeField] Transform _lifesHolder;
	[SerializeField] Transform _goldHolder;
	[SerializeField] Transform _chestHolder;

	public void ScrollToLifes()
	{
		ScrollTo(_lifesHolder);
	}

	public void ScrollToBoxes()
	{
		ScrollTo(_chestHolder);
	}
	public void ScrollToGold()
	{
		ScrollTo(_goldHolder);
	}

	void ScrollTo(Transform scrollTo)
	{
		this.DelayExec(0, () =>
		{
			// The content's offset from the target, measured in the scroll rect's local space,
			// becomes the content's anchored position; x is set to 0 so only the vertical position
			// varies, and y is shifted down by 200 units.
			Vector2 delta = _scrollRect.transform.InverseTransformPoint(_scrollRect.content.transform.position) -
							_scrollRect.transform.InverseTransformPoint(scrollTo.position);
			delta.x = 0;
			delta.y -= 200;
			_scrollRect.content.anchoredPosition = delta;
		});
	}
}
