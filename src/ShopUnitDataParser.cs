/*
 * Turns the shop-unit JSON object, keyed by numeric unit ID, into a ShopUnitData array. Disabled
 * entries and entries without instance data are left out. Kept entries get an ID, a market ID,
 * instance data from ShopUnitJsonParserHelper and a map count. Returns null when the helper's
 * isDataValid rejects the input.
 */
using System;
using LitJson;
using GameDataModel;

public class ShopUnitDataParser
{
    private JsonData shopUnitJsonData;

    public ShopUnitDataParser(JsonData jsonData)
    {
        this.shopUnitJsonData = jsonData;
    }

    // Parse "jsonData" and fill ShopUnitDataModel
    public ShopUnitData[] GetShopUnitData()
    {
        // Grows by one slot per kept unit with Array.Resize, so the result holds exactly the kept
        // units in key order.
        ShopUnitData[] dataModel = new ShopUnitData[0];
        ShopUnitJsonParserHelper suJsonParser = new ShopUnitJsonParserHelper(this.shopUnitJsonData);

        if (!suJsonParser.isDataValid(this.shopUnitJsonData))
        {
            return null;
        }

        foreach (string suID in this.shopUnitJsonData.Keys)
        {
            try
            {
                JsonData suData = this.shopUnitJsonData[suID];
                suJsonParser = new ShopUnitJsonParserHelper(suData);
                bool sIsEnabled = suData["enabled"].ToString() == "1";

                // single unit not enabled
                if (!sIsEnabled)
                {
                    continue;
                }

                var newUnit = new ShopUnitData();
                newUnit.ID = int.Parse(suID);
                newUnit.UnitInstance = suJsonParser.GetInstance();
                newUnit.marketId = int.Parse(suData["market"].ToString());

                if (newUnit.UnitInstance != null)
                {
                    // Level.Count is the default map count, so three levels give 3; an explicit
                    // "count" below overrides it.
                    newUnit.CountOnMap = newUnit.UnitInstance.Level.Count; // default count
                }

                // count exists?
                if (suData.Keys.Contains("count"))
                {
                    newUnit.CountOnMap = suJsonParser.GetIntFromJson("count");
                }

                // Instance != null ?
                if (newUnit.UnitInstance != null)
                {
                    Array.Resize(ref dataModel, dataModel.Length + 1);
                    dataModel[dataModel.Length - 1] = newUnit;
                }
            }
            catch (Exception e)
            {
                // Any parse failure is rethrown with the unit ID appended so the failing entry can
                // be found; the original exception text stays in the message but is not set as
                // InnerException.
                throw new Exception(e + " Sid = " + suID);
            }
        }

        return dataModel;
    }
}
