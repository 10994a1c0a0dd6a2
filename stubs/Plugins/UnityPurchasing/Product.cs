// Stand-in for Unity IAP's Product: a product the store sells, with its store metadata.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		public readonly ProductMetadata metadata;

		public Product(ProductMetadata metadata)
		{
			this.metadata = metadata;
		}
	}
}
