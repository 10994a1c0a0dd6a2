/*
 * Base for singleton menus: hides the object on Awake, then toggles active state, alpha, raycast
 * blocking and interactivity together through its CanvasGroup.
 */
using THUtils;
using UnityEngine;

namespace _WildCity.Menu
{
	public class MenuBase<T> : Singleton<T> where T : Singleton<T>
	{
		protected CanvasGroup _canvasGroup;

		protected override void Awake()
		{
			base.Awake();
			_canvasGroup = GetComponent<CanvasGroup>();
			base.gameObject.SetActive(value: false);
		}

		protected void ChangeCanvasState(bool show)
		{
			base.gameObject.SetActive(show);
			_canvasGroup.alpha = (show ? 1 : 0);
			_canvasGroup.blocksRaycasts = show;
			_canvasGroup.interactable = show;
		}
	}
}
