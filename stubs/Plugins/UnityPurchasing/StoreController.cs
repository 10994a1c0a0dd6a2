// Stand-in for Unity IAP's store controller: the products the store offers once it has initialised.
namespace UnityEngine.Purchasing
{
	public class StoreController
	{
		public readonly ProductCollection products;

		public StoreController(ProductCollection products)
		{
			this.products = products;
		}
	}
}
