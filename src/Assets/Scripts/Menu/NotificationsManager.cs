/*
 * Shows one localized text notification at a time by spawning a copy of the hidden _textAnimator
 * template from the "Objects" pool under this transform. Each notification gets an increasing
 * index on its Animator, and the delayed callbacks compare that index with _activeAnimator, so an
 * older timer never hides or despawns a newer notification. Hiding clears the "show" bool and
 * despawns after _hideAnimLength, or at once when instant is set.
 */
using PathologicalGames;
using THUtils;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class NotificationsManager : Singleton<NotificationsManager>
{
	[SerializeField]
	private Animator _textAnimator;

	private Animator _activeAnimator;

	private int _index;

	[SerializeField]
	private float _showAnimLength = 0.3f;

	[SerializeField]
	private float _hideAnimLength = 0.3f;

	private void Start()
	{
		_textAnimator.gameObject.SetActive(value: false);
	}

	public void Hide(bool instant = false)
	{
		if (_activeAnimator != null)
		{
			// Captured before _activeAnimator is nulled, so the delayed despawn still reaches the
			// old instance.
			Animator activeAnimator = _activeAnimator;
			_activeAnimator.SetBool("show", value: false);
			if (instant)
			{
				PoolManager.Pools["Objects"].Despawn(activeAnimator.transform);
			}
			else
			{
				this.DelayExec(_hideAnimLength, delegate
				{
					PoolManager.Pools["Objects"].Despawn(activeAnimator.transform);
				}, false, true);
			}
			_activeAnimator = null;
		}
	}

	public void Show(string key)
	{
		if (_activeAnimator != null)
		{
			_activeAnimator.SetBool("show", value: false);
			Animator activeAnimator = _activeAnimator;
			this.DelayExec(_hideAnimLength, delegate
			{
				PoolManager.Pools["Objects"].Despawn(activeAnimator.transform);
			}, false, true);
		}
		// The template is briefly activated so the spawned copy starts active, then deactivated
		// again so the template itself stays hidden.
		_textAnimator.gameObject.SetActive(value: true);
		Transform notification = PoolManager.Pools["Objects"].Spawn(_textAnimator.gameObject, base.transform);
		_textAnimator.gameObject.SetActive(value: false);
		notification.localScale = Vector3.one;
		notification.localPosition = Vector3.zero;
		Animator animator = notification.GetComponent<Animator>();
		string textValue = LanguageManager.Instance.GetTextValue(key);
		animator.GetComponentInChildren<Text>().text = textValue;
		// Display time grows with text length: a 20-character message stays 20 × 0.1 + 0.3 = 2.3
		// seconds with the default show length.
		float showDuration = (float)textValue.Length * 0.1f + _showAnimLength;
		animator.SetBool("show", value: true);
		_activeAnimator = animator;
		int currentIndex = _index;
		animator.SetInteger("index", _index++);
		this.DelayExec(showDuration, delegate
		{
			if (!(_activeAnimator == null) && _activeAnimator.GetInteger("index") == currentIndex)
			{
				animator.SetBool("show", value: false);
				this.DelayExec(_hideAnimLength, delegate
				{
					if (_activeAnimator != null && _activeAnimator.GetInteger("index") == currentIndex)
					{
						_activeAnimator = null;
						PoolManager.Pools["Objects"].Despawn(notification);
					}
				}, false, true);
			}
		}, false, true);
	}
}
