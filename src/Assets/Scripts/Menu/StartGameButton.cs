/*
 * Decides whether pressing play starts a level. It refuses while a non-empty tutorial reward box
 * remains. Unless suppressWarning is set, it then walks a fixed priority list of reasons to act
 * first; the first reason whose popup is allowed shows a PlayAnyway popup or a tutorial, stores
 * the time under "pan_<id>" and returns without starting. CheckPopupAllowed holds a reason back
 * for 10 minutes after it was shown, so a repeated press moves on to later reasons or to the level
 * start. When nothing triggers, the map startup parameters take the selected level number and the
 * level loads.
 */
using System;
using System.Globalization;
using System.Linq;
using GameAnalyticsSDK;
using Google2u;
using PathologicalGames;
using THUtils;
using SIS;
using SmartLocalization;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.UI;
using _WildCity.Map;
using _WildCity.Procedual;
using _WildCity.Rewards;
using _WildCity.Scripts.UI.ButtonControllers;

public class StartGameButton : Singleton<StartGameButton>
{
	[SerializeField]
	private GameObject _mainMenuTab;

	[SerializeField]
	private GameObject _MenuNavigation;

	[SerializeField]
	private SlotMachine _slotMachine;

	[SerializeField]
	private GameObject _playAnywayPopup;

	[SerializeField]
	private Text _playAnywayReasonText;

	protected override void Awake()
	{
		base.Awake();
		GetComponent<Button>().onClick.AddListener(OnButtonClick);
	}

	public void OnButtonClick()
	{
		StartGame();
	}

	/// <summary>
	/// suppressWarning skips the advisory popups but not the tutorial box check, which blocks in
	/// either case.
	/// </summary>
	public void StartGame(bool suppressWarning = false)
	{
		RewardBoxPopup.Instance.Hide();
		if (RewardBoxesInventory.Instance.RewardBoxes.Any((RewardBox b) => !b.IsEmptyBox && b.BoxType == GSBoxConfig.rowIds.Tutorial))
		{
			NotificationsManager.Instance.Show("Menu.Popup.RemainingTutorialBox");
			return;
		}
		if (!suppressWarning)
		{
			// Order matters because earlier checks win: an upgradeable animal hides the
			// full-inventory warning on the first press.
			if (PlayerInventory.CanUpgradeAnimal && CheckPopupAllowed(2))
			{
				// The round-trip "o" format lets CheckPopupAllowed parse the value back with
				// RoundtripKind.
				PlayerPrefs.SetString("pan_2", DateTime.Now.ToString("o"));
				PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.UpgradeAnimalPossible"), null, string.Empty, false, null);
				return;
			}
			if (PlayerInventory.CanUpgradePowerup && CheckPopupAllowed(3))
			{
				PlayerPrefs.SetString("pan_3", DateTime.Now.ToString("o"));
				PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.UpgradePowerupPossible"), null, string.Empty, false, null);
				return;
			}
			// Checked before id 0, so a sleeping animal combined with full box slots gets this
			// more specific message.
			if (PlayerInventory.SelectedAnimalInfo.StaminaCooldownFinishTime > DateTime.Now && RewardBoxesInventory.Instance.IsFull && CheckPopupAllowed(9))
			{
				PlayerPrefs.SetString("pan_9", DateTime.Now.ToString("o"));
				PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.ConsiderPause"), null, string.Empty, true, null);
				return;
			}
			if (RewardBoxesInventory.Instance.IsFull && CheckPopupAllowed(0))
			{
				PlayerPrefs.SetString("pan_0", DateTime.Now.ToString("o"));
				PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.NoMoreSlots"), null, string.Empty, true, null);
				return;
			}
			if (!RewardBoxesInventory.Instance.IsEmpty && !RewardBoxesInventory.Instance.IsUnlockInProgress && CheckPopupAllowed(1))
			{
				PlayerPrefs.SetString("pan_1", DateTime.Now.ToString("o"));
				PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.NoUnlockInProgress"), null, string.Empty, false, null);
				return;
			}
			// Compares coins with the first virtual price of the "bigRewardBox" IAP item.
			if (PlayerInventory.Coins >= IAPManager.GetIAPObject("bigRewardBox").virtualPrice[0].amount && CheckPopupAllowed(4))
			{
				PlayerPrefs.SetString("pan_4", DateTime.Now.ToString("o"));
				// The popup action switches to tab 0 and then scrolls the shop to the boxes after
				// a 0.1 second delay.
				PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.BuyChestPossible"), delegate
				{
					MainMenuController.Instance.GoToTab(0, instantMove: false);
					this.DelayExec(0.1f, delegate
					{
						ShopScroller.Instance.ScrollToBoxes();
					}, false, false);
				}, "Go to Shop", false, null);
				return;
			}
			if (RewardBoxesInventory.Instance.RewardBoxes.Any((RewardBox b) => b.IsUnlocked) && CheckPopupAllowed(5))
			{
				PlayerPrefs.SetString("pan_5", DateTime.Now.ToString("o"));
				PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.OpenBoxPossible"), null, string.Empty, false, null);
				return;
			}
			if (PowerupBoxUI.Instance.PowerupBoxAvailable && CheckPopupAllowed(6))
			{
				PlayerPrefs.SetString("pan_6", DateTime.Now.ToString("o"));
				// Until the pointer tutorial is done, the tutorial replaces the popup; the
				// timestamp is written either way, so both count toward the cooldown.
				if (!TutorialManager.Instance.IsDone(TutorialManager.TutorialType.PowerupBoxPointer))
				{
					TutorialManager.Instance.ShowOpenPowerupBoxTutorial();
				}
				else
				{
					PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.PowerupBoxAvailable"), null, string.Empty, false, null);
				}
				return;
			}
			if (FreeBoxUI.Instance.FreeBoxAvailable && CheckPopupAllowed(7))
			{
				PlayerPrefs.SetString("pan_7", DateTime.Now.ToString("o"));
				if (!TutorialManager.Instance.IsDone(TutorialManager.TutorialType.FreeBoxPointer))
				{
					TutorialManager.Instance.ShowOpenFreeBoxTutorial();
				}
				else
				{
					PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.FreeBoxAvailable"), null, string.Empty, false, null);
				}
				return;
			}
			if (PlayerInventory.SelectedAnimalInfo.StaminaCooldownFinishTime > DateTime.Now && CheckPopupAllowed(8))
			{
				PlayerPrefs.SetString("pan_8", DateTime.Now.ToString("o"));
				PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.AnimalSleeping"), null, string.Empty, false, null);
				return;
			}
		}
		// Reached only when no check returned early.
		MapManager.StartupParameters = new ProcedualLevelParametersOverride
		{
			LevelNumber = LevelSelectionMenu.LevelNumber
		};
		MapManager.LoadGameLevel(true);
		// The analytics event name includes the selected animal type.
		GameAnalytics.NewDesignEvent("startlevel:" + PlayerInventory.SelectedAnimalType, 1f);
	}

	/// <summary>
	/// Returns false if this id was shown 10 minutes ago or less. An id shown 9 minutes ago gives
	/// false, one shown 11 minutes ago gives true, and an id never stored gives true.
	/// </summary>
	private static bool CheckPopupAllowed(int id)
	{
		if (PlayerPrefs.HasKey("pan_" + id) && DateTime.Now.Subtract(DateTime.Parse(PlayerPrefs.GetString("pan_" + id), null, DateTimeStyles.RoundtripKind)).TotalMinutes <= 10.0)
		{
			return false;
		}
		return true;
	}
}
