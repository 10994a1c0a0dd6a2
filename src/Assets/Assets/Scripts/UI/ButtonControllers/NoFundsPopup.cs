/*
 * Offers a coin pack when the player cannot afford a cost, and runs a stored callback once the
 * purchase is confirmed. Show picks the pack, fills the amount, localized price and title, and
 * keeps the caller's callback. The buy button starts the in-app purchase through IAPManager.
 * OnProductBought then takes the callback, clears it, schedules it and hides the panel.
 */
using System;
using System.Globalization;
using System.Linq;
using SmartLocalization;
using THUtils;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using SIS;
using Google2u;

public class NoFundsPopup : Singleton<NoFundsPopup>
{
    [SerializeField]
    private GameObject _panel;
    [SerializeField]
    private Button _buyButton;

    [SerializeField]
    private Graphic _bg;

    [SerializeField]
    private Text _moneyCostText;

    [SerializeField]
    private Image _moneyPackImage;

    [SerializeField]
    private Text _coinsAmountBuyText;

    [SerializeField]
    private Text _itemTitle;

    private GSShopConfig.rowIds _coinPackId;
    private int _amount;
    private Animator _animator;

    /// <summary>
    /// Callback handed to Show, run at most once by OnProductBought.
    /// </summary>
    private Action ProductPurchased;

    protected override void Awake()
    {
        base.Awake();
        _buyButton.onClick.AddListener(OnBuyClick);
        _animator = _panel.GetComponent<Animator>();
    }

    private void OnBuyClick()
    {
        IAPManager.PurchaseProduct(_coinPackId.ToString());
        // With no pending callback nothing will close the popup later, so it hides at once;
        // otherwise it stays open until OnProductBought.
        if (ProductPurchased == null)
        {
            Hide();
        }
    }

    public void Hide()
    {
        _panel.SetActive(false);
        _bg.raycastTarget = false;
    }

    /// <summary>
    /// Returns false when the panel is hidden or no callback is pending, so the purchase was not
    /// meant for this popup.
    /// </summary>
    public bool OnProductBought()
    {
        if (!_panel.activeSelf)
        {
            return false;
        }
        if (ProductPurchased != null)
        {
            // The field is cleared before the callback is scheduled, so a repeated call cannot run
            // it twice.
            var product = ProductPurchased;
            ProductPurchased = null;
            this.DelayExec(0, () => { product(); }, false, false);
            Hide();
            return true;
        }
        return false;
    }

    public void Show(int cost, Action OnProductPurchased)
    {
        // Cleared first and assigned only at the end, so no callback is pending while the popup is
        // being filled.
        ProductPurchased = null;
        _panel.SetActive(true);
        _animator.SetTrigger("show");
        _bg.raycastTarget = true;
        ChooseGoldpack(cost);
        _coinsAmountBuyText.text = _amount.ToString("N0", CultureInfo.CreateSpecificCulture(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode));
        Product product = null;
        if (IAPManager.controller != null && IAPManager.controller.products != null)
        {
            product = IAPManager.controller.products.WithID(_coinPackId.ToString());
        }
        // The store's localized price is preferred, with non-breaking spaces swapped for plain
        // ones; the configured realPrice is the fallback.
        if (product != null)
        {
            _moneyCostText.text = product.metadata.localizedPriceString.Replace("\u00A0", " ");
        }
        else
        {
            var iapInfo = IAPManager.GetIAPObject(_coinPackId.ToString());
            _moneyCostText.text = iapInfo.realPrice;
        }
        var titleName = string.Concat("SIS.", _coinPackId, ".title");
        _itemTitle.text = LanguageManager.Instance.GetTextValue(titleName).Replace("\\n", Environment.NewLine);
        ProductPurchased = OnProductPurchased;
    }

    /// <summary>
    /// Every check overwrites the choice, so the last pack that suffices wins; going largest to
    /// smallest leaves the smallest sufficient pack. If none suffices, the previous _coinPackId and
    /// _amount stay.
    /// </summary>
    private void ChooseGoldpack(int cost)
    {
        CheckSpecificGoldPack(cost, GSShopConfig.rowIds.coinpack_supermega);
        CheckSpecificGoldPack(cost, GSShopConfig.rowIds.coinpack_mega);
        CheckSpecificGoldPack(cost, GSShopConfig.rowIds.coinpack_huge);
        CheckSpecificGoldPack(cost, GSShopConfig.rowIds.coinpack_medium);
        CheckSpecificGoldPack(cost, GSShopConfig.rowIds.coinpack_small);
    }

    private void CheckSpecificGoldPack(int cost, GSShopConfig.rowIds inRowId)
    {
        if (PlayerInventory.Coins + GSShopConfig.Instance.GetRow(inRowId)._Amount >= cost)
        {
            _coinPackId = inRowId;
            _amount = GSShopConfig.Instance.GetRow(inRowId)._Amount;
        }
    }
}
