/*
 * Turns a JSON object keyed by numeric craft ID into an array of CraftingData sorted by ID. Unlike
 * the other parsers, it filters only on "enabled" equal to "1" and does no type check. A per-entry
 * CraftingJsonParserHelper reads each field. The price is read through getPrice inside a try, so a
 * failure there logs the ID and leaves Price unset while the record is still kept.
 */
using CustomLogger;
using GameDataModel;
using LitJson;
using System;
using System.Linq;

public class CraftingDataParser
{
    #region Fields
    private JsonData craftJsonData;
    #endregion

    #region Constructors
    public CraftingDataParser(JsonData jsonData)
    {
        craftJsonData = jsonData;
    }
    #endregion

    #region Methods
    public CraftingData[] GetCraftingData()
    {
        var allCrafts = new CraftingData[] { };
        var craftingHelper = new CraftingJsonParserHelper(craftJsonData);
        if (!craftingHelper.isDataValid(craftJsonData))
            return null;

        foreach (string id in craftJsonData.Keys)
        {
            var entityData = craftJsonData[id];
            craftingHelper = new CraftingJsonParserHelper(entityData);

            var isCrafting = entityData["enabled"].ToString() == "1";
            if (!isCrafting)
                continue;

            var data = new CraftingData();
            data.ID = int.Parse(id);
            data.Building = craftingHelper.GetListIntFromJson("building");
            data.Count = craftingHelper.GetIntFromJson("count");
            data.Order = craftingHelper.GetIntFromJson("order");
            data.Items = craftingHelper.GetDictIntFromJson("items");

            data.Out = craftingHelper.GetIntFromJson("out");
            data.Time = craftingHelper.GetIntFromJson("time");
            data.Title = craftingHelper.GetStringFromJson("title");
            data.Treasure = craftingHelper.GetStringFromJson("treasure");
            data.Level = craftingHelper.GetIntFromJson("level");

            try
            {
                data.Price = craftingHelper.getPrice(data.ID);
            }
            catch(Exception)
            {
                DebugLogger.Log(null, "Fucking craft is " + id, LogColor.red);
            }

            // Grows the array by one for each kept entry, which copies it each time.
            Array.Resize(ref allCrafts, allCrafts.Length + 1);

            allCrafts[allCrafts.Length - 1] = data;
        }

        // Sorts by ID because key order in the JSON need not match numeric order; for example,
        // keys "12" and "3" come out as IDs 3 and 12.
        return allCrafts.OrderBy(i => i.ID).ToArray();
    }
    #endregion

}
