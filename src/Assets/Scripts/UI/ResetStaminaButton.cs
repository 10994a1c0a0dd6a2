/*
 * Shows a coin-priced button that ends the selected animal's stamina cooldown early. OnEnable is
 * the refresh point: it runs when the object is enabled, after the inventory loads and whenever
 * the selected animal changes, and it either shows the level-based price or hides the button.
 * OnClick charges that same price, clears the cooldown and hides the button.
 */
using System.Collections.Generic;
using System;
using GameAnalyticsSDK;
using Google2u;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using THUtils;

public class ResetStaminaButton : MonoBehaviour
{
	[SerializeField]
	Text _costText;

	Button _button;
	CanvasGroup _canvasGroup;

	protected void Awake()
	{
		_button = GetComponent<Button>();
		_canvasGroup = GetComponent<CanvasGroup>();
		_button.onClick.AddListener(OnClick);
		// OnEnable returns early until the inventory has loaded, so this subscription gives it a
		// second run once data exists.
		if (!PlayerInventory.HasLoaded)
			PlayerInventory.Loaded += OnEnable;
		PlayerInventory.SelectedanimalChanged += OnEnable;
	}

	public void OnDestroy()
	{
		PlayerInventory.Loaded -= OnEnable;
		PlayerInventory.SelectedanimalChanged -= OnEnable;
	}

	void OnClick()
	{

		List<int> resetCosts = GSPowerupSystemConfig.Instance.GetRow(GSPowerupSystemConfig.rowIds.StaminaResetCost)._PerLevel;
		// Levels are one-based while the cost list is zero-based: a level 3 animal pays
		// resetCosts[2].
		int price = resetCosts[PlayerInventory.SelectedAnimalInfo.Level - 1];

		// Stops here when the coins are not taken; OnClick itself is handed over as the callback.
		if (!PlayerInventory.UseCoins(price, OnClick))
			return;
		
		// DateTime.MinValue puts the finish time in the past, so the cooldown counts as over.
		PlayerInventory.SelectedAnimalInfo.StaminaCooldownFinishTime = DateTime.MinValue;
		PlayerInventory.SelectedAnimalInfo.CheckResetStamina();
		DisableButton();
		// Assigning the property to itself runs its setter again.
		PlayerInventory.SelectedAnimalType = PlayerInventory.SelectedAnimalType;
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coins", price, "Timer", "Stamina");
	}

	void DisableButton()
	{
		_costText.transform.parent.gameObject.SetActive(false);
		_canvasGroup.alpha = 0;
		_button.interactable = false;
	}

	public void OnEnable()
	{
		if (!PlayerInventory.HasLoaded)
			return;

		PlayerInventory.AnimalLevelInfo info = PlayerInventory.SelectedAnimalInfo;

		if (info.StaminaCooldownFinishTime > DateTime.Now)
		{
			List<int> resetCosts = GSPowerupSystemConfig.Instance.GetRow(GSPowerupSystemConfig.rowIds.StaminaResetCost)._PerLevel;
			int reset_cost = resetCosts[PlayerInventory.SelectedAnimalInfo.Level - 1];
			_costText.text = reset_cost.ToString();
			_costText.transform.parent.gameObject.SetActive(true);
			_button.interactable = true;
			_canvasGroup.alpha = 1;
			if (isActiveAndEnabled)
			{
				// Hides the button when the cooldown runs out, e.g. after 90 seconds if 90 remain;
				// skipped while inactive, since a delayed call needs a running component.
				this.DelayExec((float)info.StaminaCooldownFinishTime.Subtract(System.DateTime.Now).TotalSeconds, DisableButton, false, true);
			}
		}
		else
		{
			DisableButton();
		}
	}
}
