// Stand-in for Unity IAP's ProductCollection: the store's products by id.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		readonly Dictionary<string, Product> products;

		public ProductCollection(Dictionary<string, Product> products)
		{
			this.products = products;
		}

		public Product WithID(string id)
		{
			return products.TryGetValue(id, out Product product) ? product : null;
		}
	}
}
