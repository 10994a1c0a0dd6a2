/*
 * Drives two windows: a modal popup closed by its OK button, and a passive window that closes
 * itself once closeFunction returns true. The modal popup holds one pending _onFinished callback,
 * replaced on each DoPopupWindow call. It can pause the game by setting Time.timeScale to 0 until
 * it closes.
 */
using System;
using THUtils;
using UnityEngine;
using UnityEngine.UI;

namespace _WildCity.UI
{
	public class PopupManager : Singleton<PopupManager>
	{
		[SerializeField]
		private GameObject _popupWindowObject;

		[SerializeField]
		private Text _popupText;

		[SerializeField]
		private Image[] _icons;

		[SerializeField]
		private Button _okButton;

		private Action _onFinished;

		private float _lastOpenedTime;

		[SerializeField]
		private GameObject _passiveWindowObject;

		[SerializeField]
		private Text _passiveWindowText;

		private void Start()
		{
			_okButton.onClick.AddListener(OnButton);
		}

		public void DoPopupWindow(string text, Sprite[] sprites = null, Action onFinished = null, bool freezeTime = false)
		{
			_onFinished = onFinished;
			if (freezeTime)
			{
				Time.timeScale = 0f;
				// The time-scale reset is appended to the delegate, so it runs after onFinished
				// when OK is pressed.
				_onFinished += delegate
				{
					Time.timeScale = 1f;
				};
			}
			_popupWindowObject.SetActive(value: true);
			Animator animator = _popupWindowObject.GetComponentInChildren<Animator>(includeInactive: true);
			if (animator != null)
			{
				animator.SetTrigger("show");
			}
			_popupText.text = text;
			for (int i = 0; i < _icons.Length; i++)
			{
				// Icons beyond the supplied sprites are cleared; when sprites is null, every icon
				// gets a null sprite.
				if (sprites != null && i < sprites.Length)
				{
					_icons[i].sprite = sprites[i];
				}
				else
				{
					_icons[i].sprite = null;
				}
			}
			// Unscaled time keeps the OK-button debounce working while timeScale is 0.
			_lastOpenedTime = Time.unscaledTime;
		}

		public void DoPassiveWindow(string text, Func<bool> closeFunction, Action onFinished = null)
		{
			_passiveWindowObject.SetActive(value: true);
			Animator animator = _passiveWindowObject.GetComponentInChildren<Animator>(includeInactive: true);
			if (animator != null)
			{
				animator.SetTrigger("show");
			}
			_passiveWindowText.text = text;
			this.DelayUntil(closeFunction, delegate
			{
				_passiveWindowObject.SetActive(value: false);
				onFinished?.Invoke();
			}, -1f, false);
		}

		private void OnButton()
		{
			// Ignores presses within 0.4 s of opening: if the popup opened at 10.0, a tap at 10.3
			// is dropped and a tap at 10.5 closes it.
			if (!(Time.unscaledTime - _lastOpenedTime < 0.4f))
			{
				_popupWindowObject.SetActive(value: false);
				_onFinished?.Invoke();
			}
		}
	}
}
