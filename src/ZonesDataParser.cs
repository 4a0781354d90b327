/*
 * Builds ZoneData from a JSON object keyed by numeric IDs, keeping only enabled entries of type
 * Zones. The key becomes both Sid and the collection key, which lets ZonesDataModel.GetZone look
 * zones up by Sid.
 */
using CustomLogger;
using GameDataModel;
using LitJson;

public class ZonesDataParser
{
    private JsonData zonesJsonData;

    public ZonesDataParser(JsonData jsonData)
    {
        zonesJsonData = jsonData;
    }

    public ZonesDataCollection GetData()
    {
        var zonesDataCollection = new ZonesDataCollection();
        ZonesJsonParserHelper helper = new ZonesJsonParserHelper(zonesJsonData);
        // Returns null, not an empty collection, when isDataValid rejects the root.
        if (!helper.isDataValid(zonesJsonData))
        {
            return null;
        }

        foreach (string key in zonesJsonData.Keys)
        {
            JsonData unitData = zonesJsonData[key];
            // A fresh helper per entry, so the Get calls below read that entry's fields.
            helper = new ZonesJsonParserHelper(unitData);

            // Entries without an "enabled" key are logged and skipped rather than read.
            if (!unitData.Keys.Contains("enabled"))
            {
                DebugLogger.Log(this, "Key not found!", LogColor.purple);
                continue;
            }

            // An entry counts as enabled only when its value prints as "1"; entries of any other
            // type are also skipped.
            bool enabled = unitData["enabled"].ToString() == "1";
            if (!enabled || unitData["type"].ToString() != "Zones") continue;

            ZoneData zData = new ZoneData()
            {
                Sid = int.Parse(key),
                Visible = helper.GetBoolFromJson("visible"),
                Order = helper.GetIntFromJson("order"),
                View = helper.GetStringFromJson("view"),
                Title = helper.GetStringFromJson("title"),
                Description = helper.GetStringFromJson("description"),
                land = helper.GetIntFromJson("land"),
                Price = helper.GetDictIntFromJson("price"),
                require = helper.GetDictIntFromJson("require"),
                eventRequire = helper.GetIntFromJson("eventRequire")
            };
            zonesDataCollection.Add(int.Parse(key), zData);
        }

        return zonesDataCollection;
    }
}

public class ZonesJsonParserHelper : JsonParserHelper
{
    public ZonesJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
