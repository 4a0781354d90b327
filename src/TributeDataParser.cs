/*
 * Builds the tribute collection from a JSON object keyed by numeric ID, keeping entries whose
 * enabled is "1" and whose type is "Tribute". Each kept entry's treasure, development data,
 * speed-up currency and price, and crafting time come from TributeJsonParserHelper lookups.
 * Returns null when isDataValid rejects the input.
 */
using System;
using LitJson;
using GameDataModel;

public class TributeDataParser
{
    private JsonData jsonData;

    public TributeDataParser(JsonData jsonData)
    {
        this.jsonData = jsonData;
    }

    public TributeDataCollection GetTributeData()
    {
        TributeDataCollection dataModel = new TributeDataCollection();
        TributeJsonParserHelper jsonParser = new TributeJsonParserHelper(this.jsonData);

        if (!jsonParser.isDataValid(this.jsonData))
        {
            return null;
        }

        foreach (string suID in this.jsonData.Keys)
        {
            JsonData suData = this.jsonData[suID];
            jsonParser = new TributeJsonParserHelper(suData);
            bool sIsEnabled = suData["enabled"].ToString() == "1";

            // Single unit not enabled or not Tribute type

            if (!sIsEnabled || suData["type"].ToString() != "Tribute")
            {
                continue;
            }
            // The JSON fields map as treasure to Treasure, mboost to SpeedUpCurrency, speedup to
            // SpeedUpPrice and time to CraftingRewardTime.
            var newTribute = new TributeData
            {
                ID = int.Parse(suID),
                Treasure = jsonParser.GetStringFromJson("treasure"),
                Devel = jsonParser.GetDevelFromJson(),
                SpeedUpCurrency = jsonParser.GetIntFromJson("mboost"),
                SpeedUpPrice = jsonParser.GetIntFromJson("speedup"),
                CraftingRewardTime = jsonParser.GetIntFromJson("time")
            };

            dataModel.Add(int.Parse(suID), newTribute);
        }

        return dataModel;
    }
}
