/*
 * On start, shows the amount for the sibling IAPItem's product id with group separators in the
 * loaded language's culture, such as 10000 as 10.000 for de; an empty id leaves the text as it is.
 */
using System;
using System.Globalization;
using Google2u;
using SIS;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class ShopButtonAmountDisplay : MonoBehaviour
{
    [SerializeField] Text _amount;

	// Use this for initialization
	void Start()
	{
		string productId = GetComponent<IAPItem>().productId;
		if (!String.IsNullOrEmpty(productId))
			_amount.text = GSShopConfig.Instance.GetRow(productId)._Amount.ToString("N0", CultureInfo.CreateSpecificCulture(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode));

	}
}
