// Stand-in for Unity IAP's ProductMetadata: the price as the store shows it.
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public readonly string localizedPriceString;

		public ProductMetadata(string localizedPriceString)
		{
			this.localizedPriceString = localizedPriceString;
		}
	}
}
