/// <summary>
/// Purchases offered from the market windows.
/// </summary>
public class MarketItemsController
{
	/// <summary>
	/// Each value is the sid of the currency the purchase is made with.
	/// </summary>
	public enum Transaction
	{
		/// <summary>
		/// Gems to get production going again; buying gems opens the bank.
		/// </summary>
		backToProduction = 3
	}
}
