/*
 * Builds a SaleData array straight from a JSON object of sales, parsing fields with int.Parse
 * instead of the helper's readers; the helper is used only to validate the root. Each enabled
 * entry gets its order, image, items keyed by sid, timing, unlock range, platforms and payers
 * flag, and its type is always Sales. Null comes back for a null, empty or invalid root.
 */
using GameDataModel;
using LitJson;

public class SaleDataJsonParser 
{
    private JsonData actionsJsonData;

    public SaleDataJsonParser(JsonData saleData)
    {
        actionsJsonData = saleData;
    }

    public SaleData[] GetSalesData()
    {
        if (actionsJsonData == null || actionsJsonData.Keys.Count == 0) return null;
        PromoDataJsonParserHelper helper = new PromoDataJsonParserHelper(actionsJsonData);
        if (!helper.isDataValid(actionsJsonData))
        {
            return null;
        }

        // Sized for every key, but filled only with enabled entries from index 0. When some
        // entries are disabled the trailing slots stay null: keys a, b and c with b disabled give
        // [a, c, null].
        SaleData[] actionsData = new SaleData[actionsJsonData.Keys.Count];

        int index = 0;
        foreach (string key in actionsJsonData.Keys)
        {
            var obj = actionsJsonData[key];
            var enabled = obj[Consts.JSON.ENABLED].ToString() == "1" ? true : false;
            if (!enabled) continue;

            SaleData action = new SaleData();
            action.ID = key;
            action.order = int.Parse(obj[Consts.JSON.ORDER].ToString());
            action.image = obj[Consts.JSON.IMAGE].ToString();
            // Sized to the number of keys under items; each key becomes one item, in enumeration
            // order.
            action.saleItems = new SaleItem[actionsJsonData[key][Consts.JSON.ITEMS].Keys.Count];

            int index2 = 0;
            foreach(string key2 in obj[Consts.JSON.ITEMS].Keys)
            {
                SaleItem item = new SaleItem();
                // The item key is the sid and has to be numeric.
                item.sid = int.Parse(key2);
                // Every item gets a priceSid of 3.
                item.priceSid = 3;
                item.count = int.Parse(obj[Consts.JSON.ITEMS][key2][Consts.JSON.COUNT].ToString());
                item.price = int.Parse(obj[Consts.JSON.ITEMS][key2][Consts.JSON.PRICE].ToString());
                item.maxCount = int.Parse(obj[Consts.JSON.ITEMS][key2][Consts.JSON.MAX_COUNT].ToString());

                action.saleItems[index2] = item;
                index2++;
            }

            action.duration = int.Parse(obj[Consts.JSON.DURATION].ToString());
            action.startTime = int.Parse(obj[Consts.JSON.TIME].ToString());
            // The quest is parsed only when the key exists with a non-null, non-empty value;
            // otherwise unlockQuest stays 0.
            if(obj[Consts.JSON.UNLOCK].Keys.Contains(Consts.JSON.QUEST) && obj[Consts.JSON.UNLOCK][Consts.JSON.QUEST] != null && !string.IsNullOrEmpty(obj[Consts.JSON.UNLOCK][Consts.JSON.QUEST].ToString()))
            {
                action.unlockQuest = int.Parse(obj[Consts.JSON.UNLOCK][Consts.JSON.QUEST].ToString());
            }            
            // Unlike the quest, level and levelTo have no guard, so both have to be present and
            // numeric.
            action.unlockLevel = int.Parse(obj[Consts.JSON.UNLOCK][Consts.JSON.LEVEL].ToString());
            action.levelTo = int.Parse(obj[Consts.JSON.UNLOCK][Consts.JSON.LEVEL_TO].ToString());

            action.socialPlatforms = new string[obj[Consts.JSON.SOCIAL].Count];
            action.type = ActionType.Sales;

            // The social array is copied element by element as strings, keeping its order.
            for (int i = 0; i < obj[Consts.JSON.SOCIAL].Count; i++)
            {
                action.socialPlatforms[i] = obj[Consts.JSON.SOCIAL][i].ToString();
            }

            // Only "1" marks a sale as for payers.
            action.forPayers = obj[Consts.JSON.PAY].ToString() == "1" ? true : false;

            // Index advances only for kept entries, which keeps the filled slots contiguous.
            actionsData[index] = action;
            index++;
        }

        return actionsData;
    }
}
