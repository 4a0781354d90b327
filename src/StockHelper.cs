/*
 * Returns a copy of the stock's item-to-amount map, optionally leaving out currency items and
 * collection materials.
 */
using System.Collections.Generic;

public class StockHelper
{
    public Dictionary<int, int> FilterStock(bool excludeCurrency = true, bool excludeCollections = true)
    {
        Dictionary<int, int> initialDict = Stock.instance.GetStock(false);
        Dictionary<int, int> result = new Dictionary<int, int>();
        foreach (KeyValuePair<int,int> itemStock in initialDict)
        {
            // Currency is checked first. With both flags false, every item is copied.
            if(excludeCurrency && Stock.IsCurrency(itemStock.Key))
                continue;
            // An item is skipped when its id is a key of GetAllCollectionsMaterials.
            if(excludeCollections && CollectionManager.instance.GetAllCollectionsMaterials().ContainsKey(itemStock.Key))
                continue;
            result.Add(itemStock.Key,itemStock.Value);
        }

        return result;
    }
}
