/// <summary>
/// What a click on a stock window item does: nothing, place, sell or use.
/// </summary>
public enum StockWindowItemOnClickAction
{
	None = 0,
	Place = 1,
	Sell = 2,
	Use = 3
}
