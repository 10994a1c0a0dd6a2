// Stand-in for Simple IAP System's IAPManager: the game's shop catalogue and its purchases. A purchase in virtual
// currency takes the funds when they suffice; a purchase of real money is never paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

namespace SIS
{
	public static class IAPManager
	{
		static readonly Dictionary<string, IAPObject> catalogue = new List<IAPObject>
		{
			RealMoney("coinpack_small", "$0.99"),
			RealMoney("coinpack_medium", "$4.99"),
			RealMoney("coinpack_huge", "$9.99"),
			RealMoney("coinpack_mega", "$19.99"),
			RealMoney("coinpack_supermega", "$34.99"),
			Coins("smallLifePack", 30000),
			Coins("mediumLifePack", 80000),
			Coins("hugeLifePack", 190000),
			Coins("bigRewardBox", 5000),
			Coins("giantRewardBox", 20000),
			Coins("ultraRewardBox", 80000)
		}.ToDictionary(item => item.id);

		public static readonly StoreController controller = new StoreController(new ProductCollection(catalogue.Values
			.Where(item => item.realPrice != null)
			.ToDictionary(item => item.id, item => new Product(new ProductMetadata(item.realPrice)))));

		public static event Action<string> purchaseSucceededEvent;

		public static IAPObject GetIAPObject(string id)
		{
			return catalogue.TryGetValue(id, out IAPObject item) ? item : null;
		}

		public static void PurchaseProduct(string id)
		{
			IAPObject item = catalogue[id];
			// A real-money product, or a coin price the funds do not cover, returns here with
			// nothing bought and no event raised, unlike the real manager, which hands real-money
			// products to the store.
			if (item.realPrice != null || item.virtualPrice.Any(price => DBManager.GetFunds(price.name) < price.amount))
			{
				return;
			}
			foreach (IAPCurrency price in item.virtualPrice)
			{
				DBManager.IncreaseFunds(price.name, -price.amount);
			}
			purchaseSucceededEvent?.Invoke(id);
		}

		static IAPObject RealMoney(string id, string price)
		{
			return new IAPObject { id = id, realPrice = price };
		}

		static IAPObject Coins(string id, int amount)
		{
			return new IAPObject { id = id, virtualPrice = { new IAPCurrency { name = "coins", amount = amount } } };
		}
	}
}
