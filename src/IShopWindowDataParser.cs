/*
 * Builds shop window item data from shop data, or rebuilds a single item by sid.
 */
using System.Collections.Generic;
using GameDataModel;

public interface IShopWindowDataParser
{
    List<ShopWindowItemData> ParseToShopWindowItemData(ShopData[] itemsToParse = null);
    ShopWindowItemData UpdateItem(int sid);
}
