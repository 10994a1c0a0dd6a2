// Stand-in for Simple IAP System's IAPItem: a shop entry that buys its product; buyTrigger is the confirmation
// shown between the first press and the purchase.
using UnityEngine;

namespace SIS
{
	public class IAPItem : MonoBehaviour
	{
		public string productId;
		public GameObject buyTrigger;

		public virtual void Purchase()
		{
			IAPManager.PurchaseProduct(productId);
		}

		public void ConfirmPurchase(bool selected)
		{
			buyTrigger.SetActive(selected);
		}
	}
}
