/// <summary>
/// Stock window tabs with explicit codes 0 to 5.
/// </summary>
public enum StockWindowTabType
{
	None = 0,
	All = 1,
	Crop=2,
	Recipies=3,
	Decor=4,
    Important = 5
}
