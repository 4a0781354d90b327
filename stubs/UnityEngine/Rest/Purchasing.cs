// Stands in for the Unity IAP data types the game reads (UnityEngine.Purchasing): a purchase event names the
// product bought, its store id, price and currency. These are plain data holders; no store here ever raises one.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public ProductDefinition(string storeSpecificId)
		{
			this.storeSpecificId = storeSpecificId;
		}

		public string storeSpecificId { get; private set; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(decimal localizedPrice, string isoCurrencyCode)
		{
			this.localizedPrice = localizedPrice;
			this.isoCurrencyCode = isoCurrencyCode;
		}

		public decimal localizedPrice { get; private set; }
		public string isoCurrencyCode { get; private set; }
	}

	public class Product
	{
		public Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
	}

	public class PurchaseEventArgs
	{
		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
