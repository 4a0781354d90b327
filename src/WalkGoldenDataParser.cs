/*
 * Builds WalkGoldenData from a JSON object whose keys are numeric IDs, keeping only entries that
 * are enabled and of type Walkgolden. Each kept entry gets its own helper, which reads the
 * individual fields by JSON name.
 */
using GameDataModel;
using LitJson;
using UnityEngine;

public class WalkGoldenDataParser
{
    private JsonData jsonData;

    public WalkGoldenDataParser(JsonData jsonData)
    {
        this.jsonData = jsonData;
    }

    public WalkGoldenDataCollection GetWalkGoldenData()
    {
        WalkGoldenDataCollection wGDColl = new WalkGoldenDataCollection();
        WalkGoldenJsonParserHelper helper = new WalkGoldenJsonParserHelper(jsonData);
        // Returns null, not an empty collection, when isDataValid rejects the root.
        if (!helper.isDataValid(jsonData))
        {
            return null;
        }

        foreach (string key in jsonData.Keys)
        {

            JsonData unitData = jsonData[key];
            helper = new WalkGoldenJsonParserHelper(unitData);

            // An entry counts as enabled only when its value prints as "1", so a numeric 1 or the
            // string "1" passes, while true does not.
            bool enabled = unitData["enabled"].ToString() == "1";
            if (!enabled || unitData["type"].ToString() != "Walkgolden") continue;

            WalkGoldenData wgD = new WalkGoldenData();
            // Keys must parse as int; the same parsed ID is used as wgD.ID and as the collection
            // key.
            wgD.ID = int.Parse(key);
            wgD.Base = helper.GetIntFromJson("base");
            wgD.Experience = helper.GetIntFromJson("experience");
            wgD.Level = helper.GetIntFromJson("level");
            wgD.Market = helper.GetIntFromJson("market");
            wgD.Preview = helper.GetStringFromJson("preview");
            wgD.Price = helper.GetDictIntFromJson("price");
            wgD.Shake = helper.GetStringFromJson("shake");
            wgD.SpeedUp = helper.GetIntFromJson("speedUp");
            wgD.Time = helper.GetIntFromJson("time");
            wgD.Treasure = helper.GetStringFromJson("treasure");
            wgD.View = helper.GetStringFromJson("view");
            wgD.Visible = helper.GetIntFromJson("visible");
            wgD.Capacity = helper.GetIntFromJson("capacity");
            wgD.Disappears = helper.GetBoolFromJson("disappears");

            wGDColl.Add(int.Parse(key), wgD);
        }

        return wGDColl;
    }
}

public class WalkGoldenJsonParserHelper : JsonParserHelper
{
    public WalkGoldenJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
