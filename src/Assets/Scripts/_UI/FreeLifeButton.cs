/*
 * Switches a free-lives button between a cooldown panel, which shows the time left, and an active,
 * clickable panel, based on the stored FreeLifesAvailable time. A click marks the lives tutorial
 * done and asks AdManager for an ad, passing GetLifes for success and Failed for failure. On
 * success the player gets two lives and a new cooldown, which is saved, scheduled as a
 * notification and reported to analytics.
 */
using System;
using Trollpants.CloudOnce;
using THUtils;
using UnityEngine;
using UnityEngine.UI;
using Google2u;
using GameAnalyticsSDK;

public class FreeLifeButton : MonoBehaviour
{
	[SerializeField]
	Text _timeRemainingText;
	
	[SerializeField]
	Button _button;
	[SerializeField]
	GameObject _activeParent;
	[SerializeField]
	GameObject _cooldownParent;

	private float nextTime;     
	private int interval = 1;  

	public void OnButtonClick()
	{
		if (!TutorialManager.Instance.IsDone(TutorialManager.TutorialType.Lives))
		{
			TutorialManager.Instance.SetDone(TutorialManager.TutorialType.Lives, true);
		}
		AdManager.Instance.SetAdData(GetLifes, Failed,  SmartLocalization.LanguageManager.Instance.GetTextValue("Ad.FreeLifes"), "FreeLifes");
		AdManager.Instance.ShowAd();
	}

	void Update()
	{
		if (Time.time >= nextTime)
		{
			// Cooldown holds while now is before the stored time; the label shows the remaining
			// span, e.g. 04:30 left.
			if (DateTime.Now < CloudVariables.FreeLifesAvailable)
			{
				_cooldownParent.SetActive(true);
				_activeParent.SetActive(false);
				_button.interactable = false;
				_timeRemainingText.text = CloudVariables.FreeLifesAvailable.Subtract(DateTime.Now).ToReadable(true,
					showZeroValues: true);
			}
			else
			{
				_cooldownParent.SetActive(false);
				_activeParent.SetActive(true);
				_button.interactable = true;
			}
		}
	}

	public void GetLifes()
	{
		PlayerInventory.AddLifes(2, "Menu Free Life");

		// A configured value of 30 means the button unlocks 30 minutes from now, and the next
		// Update shows the cooldown.
		CloudVariables.FreeLifesAvailable =
			DateTime.Now.AddMinutes(GSTimingConfig.Instance.GetRow(GSTimingConfig.rowIds.FreeLifesTime)._TimeInMinutes);

		CloudManager.Instance.Save();
		
		LocalNotificationsManager.Instance.FreeLives(CloudVariables.FreeLifesAvailable);
		GameAnalytics.NewDesignEvent("adwatched:freelife:success", 1f);
	}

	public void Failed()
	{
		GameAnalytics.NewDesignEvent("adwatched:freelife:failed", 0f);
	}
}
