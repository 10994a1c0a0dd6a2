/*
 * Store item that, on purchase, shows either a buy popup for a life pack or a box preview popup,
 * then grants the goods once the IAP manager reports success for this item's product id. SetText
 * maps the product id to a box type or a localized description, and OnPurchaseSucceeded uses the
 * box type set by the last Purchase call.
 */
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;
using _WildCity.Rewards;

public class IAPItemVirtualCurrency : SIS.IAPItem
{
	string text;
	
	[SerializeField]
	private bool _isBox;
	/// <summary>
	/// Set only in SetText, so before any Purchase call it holds the enum's default value.
	/// </summary>
	private Google2u.GSBoxConfig.rowIds boxType;

	public override void Purchase()
	{
		SetText();
		if (!_isBox)
		{
			BuyItemPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Button.Buy"), text, productId);
		}
		else
		{
			// The preview passes onlyMinValue, while the box granted on success does not.
			RewardBox box = RewardBoxFactory.CreateGenericRewardBox(boxType.ToString(),onlyMinValue:true);
			RewardBoxPopup.Instance.Show(box, productId: productId);
		}

		// When buyTrigger is set, the purchase is confirmed right after the popup is shown.
		if (buyTrigger)
		{
			ConfirmPurchase(false);
		}
	}

	void Awake()
	{
		SIS.IAPManager.purchaseSucceededEvent += OnPurchaseSucceeded;
	}

	void OnDestroy()
	{
		SIS.IAPManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
	}

	void OnPurchaseSucceeded(string id)
	{
		// Every item instance subscribes to the same static event, so each one ignores other
		// product ids.
		if (id != productId)
			return;
		PlayerInventory.UpdateCoins();
		if (_isBox)
			RewardBoxesInventory.Instance.OpenBox(RewardBoxFactory.CreateGenericRewardBox(boxType.ToString()), true);
		else
			PlayerInventory.AddLifes(Google2u.GSShopConfig.Instance.GetRow(productId)._Amount, productId);
	}

	private static Dictionary<string, int> all;

	void SetText()
	{
		switch (productId)
		{
			//BOXES
			case "bigRewardBox":
				boxType = Google2u.GSBoxConfig.rowIds.Big;
				break;
			case "giantRewardBox":
				boxType = Google2u.GSBoxConfig.rowIds.Giant;
				break;
			case "ultraRewardBox":
				boxType = Google2u.GSBoxConfig.rowIds.Ultra;
				break;

			case "smallLifePack":
				text = string.Format(LanguageManager.Instance.GetTextValue("SIS." + productId + ".description"),
					Google2u.GSShopConfig.Instance.GetRow(productId)._Amount);
				break;
			case "mediumLifePack":
				text = string.Format(LanguageManager.Instance.GetTextValue("SIS." + productId + ".description"),
					Google2u.GSShopConfig.Instance.GetRow(productId)._Amount);
				break;
			case "hugeLifePack":
				text = string.Format(LanguageManager.Instance.GetTextValue("SIS." + productId + ".description"),
					Google2u.GSShopConfig.Instance.GetRow(productId)._Amount);
				break;
		}
	}
}
