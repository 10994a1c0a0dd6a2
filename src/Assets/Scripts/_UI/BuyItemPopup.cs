/*
 * Singleton popup showing a title and text for one in-app product. Its buy button purchases the
 * product id stored by the last Show, then hides the popup; hiding also stops the background
 * catching raycasts.
 */
using SIS;
using THUtils;
using UnityEngine;
using UnityEngine.UI;

public class BuyItemPopup : Singleton<BuyItemPopup>
{
	[SerializeField] GameObject _panel;
	[SerializeField] Graphic _bgImage;
	[SerializeField] Button _buyButton;
	[SerializeField] Text _title;
	[SerializeField] Text _text;

	string _productId;

	protected override void Awake()
	{
		base.Awake();
		_buyButton.onClick.AddListener(Buy);
	}

	void Buy()
	{
		IAPManager.PurchaseProduct(_productId);
		Hide();
	}

	public void Show(string title, string text, string productId)
	{
		_productId = productId;
		_title.text = title;
		_text.text = text;
		_panel.SetActive(true);
		_bgImage.raycastTarget = true;
	}

	public void Hide()
	{
		_panel.SetActive(false);
		_bgImage.raycastTarget = false;
	}
}
