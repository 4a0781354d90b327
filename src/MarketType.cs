/// <summary>
/// Market categories with explicit codes 0 to 18. Here code 8 is Clothes, whereas ShopItemType uses
/// 8 for Golden.
/// </summary>
public enum MarketType
{
	Invisible = 0,
	Materials = 1,
	FruitPlants = 2,
	Decor = 3,
	Production = 4,
	Characters = 5,
	Instruments = 6,
	Important = 7,
    Clothes=8,
    Fantasy=9,
    Dreams=10,
    Zones=11,
	Profit  = 12,
	Resources = 13,
	Building = 14,
	Animals  = 15,
	Shop = 16,
	Furniture = 17,
	Making = 18,
}
