/*
 * Shows a countdown to the next free reward box and lets the player open it once the saved unlock
 * time has passed. A click grants the box, pushes the unlock time forward, saves and schedules a
 * notification, while a coroutine started on enable refreshes the display once a second.
 */
using System;
using Trollpants.CloudOnce;
using THUtils;
using UnityEngine;
using UnityEngine.UI;
using Google2u;
using _WildCity.Rewards;

public class FreeBoxUI : Singleton<FreeBoxUI>
{
	[SerializeField]
	Text _timeRemainingText, _openText;
	[SerializeField]
	Button _button;
	[SerializeField]
	GameObject _highlight;
	
	[SerializeField] GameObject _activateOnActive, _deactivateOnActive;

	protected override void Awake()
	{
		base.Awake();

		_button.onClick.AddListener(this.OnButtonClick);
	}

	public bool FreeBoxAvailable
	{
		get
		{
			// Unlike DoUpdate, which checks only the time, this also needs the free-box tutorial
			// step to be finished.
			return DateTime.Now > CloudVariables.FreeBoxAvailable &&
			       TutorialManager.Instance.IsDone(TutorialManager.TutorialType.FreeBoxesUnlock);
		}
	}

	private void OnButtonClick()
	{
		_highlight.SetActive(false);
		RewardBoxesInventory.Instance.OpenBox(RewardBoxFactory.CreateGenericRewardBox(Google2u.GSBoxConfig.rowIds.Free.ToString(), onlyMinValue: true), forceOpen: true);
		// With a configured 240 minutes, the next box unlocks four hours after this click.
		CloudVariables.FreeBoxAvailable = DateTime.Now.AddMinutes(GSTimingConfig.Instance.GetRow(GSTimingConfig.rowIds.FreeBoxTime)._TimeInMinutes);

		CloudManager.Instance.Save();

		// Runs after the save and is scheduled for the new unlock time.
		LocalNotificationsManager.Instance.FreeChest(CloudVariables.FreeBoxAvailable);
	}

	System.Collections.IEnumerator DoUpdate()
	{
		_button.interactable = true;
		// Waits one frame before the first time check.
		yield return null;
		while (true)
		{
			if (DateTime.Now <= CloudVariables.FreeBoxAvailable)
			{
				_timeRemainingText.gameObject.SetActive(true);
				_openText.gameObject.SetActive(false);
				_button.interactable = false;
				_timeRemainingText.text = CloudVariables.FreeBoxAvailable.Subtract(DateTime.Now).ToReadable(true,
					showZeroValues: true);
			}
			else
			{
				_timeRemainingText.gameObject.SetActive(false);
				_openText.gameObject.SetActive(true);
				_button.interactable = true;
			}

			_activateOnActive.SetActive(_button.interactable);
			_deactivateOnActive.SetActive(!_button.interactable);
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Grants the same box and saves, but leaves the unlock time and the highlight as they are.
	/// </summary>
	public void CreateBox() {
		RewardBoxesInventory.Instance.OpenBox(RewardBoxFactory.CreateGenericRewardBox(Google2u.GSBoxConfig.rowIds.Free.ToString(), onlyMinValue: true), forceOpen: true);
		CloudManager.Instance.Save();
	}

	void OnEnable()
	{
		if (isActiveAndEnabled)
		{
			StartCoroutine(DoUpdate());
		}
	}

}
