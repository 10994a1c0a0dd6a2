/*
 * Singleton popup that describes a reward box. Show fills in the title, possible coins, lives and
 * items, the rarity guarantee and the open time, then opens the panel with its show animation.
 * While the box is unlocking and time is displayed, Update refreshes the countdown about once per
 * interval and hides the popup when it reaches zero. The unlock button selects the box by the
 * index given to Show; the buy button purchases the product id and closes the popup.
 */
using System;
using SIS;
using SmartLocalization;
using THUtils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using _WildCity.Rewards;

public class RewardBoxPopup : Singleton<RewardBoxPopup>
{
	[SerializeField] Button _unlockButton;
	[SerializeField] Button _buyButton;
	[SerializeField] GameObject _panel;
	[SerializeField] Graphic _bgImage;

	[SerializeField] GameObject _contentParent;

	[SerializeField] Text _coins;
	[SerializeField] Text _lifes;
	[SerializeField] Text _items;

	[SerializeField] GameObject _timer;
	[SerializeField] GameObject _guarantee;
	[SerializeField] Text _timeToOpen;
	[SerializeField] Text _title;
	[SerializeField] Text _contains;

	/// <summary>
	/// Box index handed to SelectBox; Show defaults it to -1.
	/// </summary>
	int _index;
	Animator _animator;

	RewardBox _box;
	string _productId;
	bool _showTime;
	float nextTime;
	/// <summary>
	/// Seconds between countdown refreshes in Update.
	/// </summary>
	int interval = 1;

	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();
		_unlockButton.onClick.AddListener(Unlock);
		_buyButton.onClick.AddListener(Buy);
		_animator = _panel.GetComponent<Animator>();
	}

	void Unlock()
	{
		RewardBoxesInventory.Instance.SelectBox(_index);
	}

	void Buy()
	{
		IAPManager.PurchaseProduct(_productId);
		Hide();
	}

	public void Show(RewardBox box, int index = -1, string productId = null, bool showTime = true, bool showUnlock = false)
	{
		_productId = productId;
		_index = index;
		_box = box;
		_showTime = showTime;
		
		// Tutorial boxes hide the whole content section.
		_contentParent.gameObject.SetActive(box.BoxType != Google2u.GSBoxConfig.rowIds.Tutorial);
		_timer.SetActive(showTime);
		_unlockButton.gameObject.SetActive(showUnlock);
		// The buy button appears only when Show receives a product id.
		_buyButton.gameObject.SetActive(_productId != null);
		_title.text = LanguageManager.Instance.GetTextValue(box.NameKey).ToUpper();
		
		RewardBox.PossibleContent content = box.GetPossibleContent();

		_coins.text = content.Coins;
		_lifes.text = content.Lifes;
		_items.text = content.Items;

		// Any rarity other than "Normal" shows a guarantee label whose key is built from the
		// rarity, e.g. "Rare" gives "Menu.Label.Rare".
		if (content.Rarity == "Normal")
		{
			_guarantee.SetActive(false);
		}
		else
		{
			_guarantee.SetActive(true);
			_contains.text = LanguageManager.Instance.GetTextValue("Menu.Label." + content.Rarity);
			_contains.color = PlayerInventory.GetRarityColor(content.Rarity);
		}

		if (showTime)
		{
			// An unlocking box shows the time left; otherwise it shows the full open time, with
			// different formatting flags.
			if (_box.IsUnlocking)
			{
				_timeToOpen.text = TimeSpan.FromSeconds(box.TimeRemaining).ToReadable(true, true);
			}
			else
			{
				_timeToOpen.text = TimeSpan.FromSeconds(box.TotalOpenTime).ToReadable(false, false);
			}
		}
		_panel.SetActive(true);
		_animator.SetTrigger("show");
		// The background catches raycasts while the popup is open; Hide turns this off again.
		_bgImage.raycastTarget = true;
	}

	void Update()
	{
		// nextTime starts at 0 and grows by one interval per pass, so when it lags behind
		// Time.time this branch runs on consecutive frames until it catches up.
		if (Time.time >= nextTime)
		{
			if (_panel.activeSelf && _showTime && _box.IsUnlocking)
			{
				// The text is still written after Hide, showing the zero or negative remainder.
				if (_box.TimeRemaining <= 0)
				   Hide();
				_timeToOpen.text = TimeSpan.FromSeconds(_box.TimeRemaining).ToReadable(true, true);
			}
			nextTime += interval;
		}
	}

    public void Hide()
	{
		_panel.SetActive(false);
		_bgImage.raycastTarget = false;
	}
}
