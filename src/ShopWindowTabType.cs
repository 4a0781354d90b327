/// <summary>
/// Shop window tabs with explicit codes 0 to 6, with None first.
/// </summary>
public enum ShopWindowTabType
{
	None = 0,
	New = 1,
	Plant = 2,
	Buildings = 3,
    Decor = 4,
	Resources = 5,
    Important = 6
}
