// Stand-in for Simple IAP System's IAPObject and IAPCurrency: a product of the shop and its price,
// either in real money (realPrice) or in virtual currency (virtualPrice).
using System.Collections.Generic;

namespace SIS
{
	public class IAPObject
	{
		public string id;
		public string realPrice;
		public List<IAPCurrency> virtualPrice = new List<IAPCurrency>();
	}

	public class IAPCurrency
	{
		public string name;
		public int amount;
	}
}
