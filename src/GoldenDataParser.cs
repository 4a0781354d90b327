/*
 * Builds a GoldenDataCollection from an ID-keyed JSON object and returns null when the root fails
 * the helper's validity check. Entries are kept only when their enabled text is "1" and their type
 * is exactly "Golden". Each kept entry gets its own GoldenJsonParserHelper, whose boolean override
 * decides Disappears. All other fields come from the shared int, string and map reads.
 */
using GameDataModel;

public class GoldenDataParser
{
    private LitJson.JsonData jsonData;

    public GoldenDataParser(LitJson.JsonData jsonData)
    {
        this.jsonData = jsonData;
    }

    public GoldenDataCollection GetGoldenData()
    {
        var goldenData = new GoldenDataCollection();

        GoldenJsonParserHelper parserHelper = new GoldenJsonParserHelper(jsonData);

        if (!parserHelper.isDataValid(jsonData))
        {
            return null;
        }

        foreach (string key in jsonData.Keys)
        {
            LitJson.JsonData data = jsonData[key];
            parserHelper = new GoldenJsonParserHelper(data);

            bool enabled = ((object)data["enabled"]).ToString() == "1";

            // The type check is case-sensitive, so "golden" is skipped.
            if (!enabled || ((object)data["type"]).ToString() != "Golden")
            {
                continue;
            }

            // SpeedUp is read from the camel-case key "speedUp", while the food plant parser reads
            // "speedup"; FinalTreasure comes from "atreasure".
            var golden = new GameDataModel.GoldenData
            {
                ID = int.Parse(key),
                Base = parserHelper.GetIntFromJson("base"),
                Experience = parserHelper.GetIntFromJson("experience"),
                Level = parserHelper.GetIntFromJson("level"),
                Market = parserHelper.GetIntFromJson("market"),
                Preview = parserHelper.GetStringFromJson("preview"),
                Price = parserHelper.GetDictIntFromJson("price"),
                Shake = parserHelper.GetStringFromJson("shake"),
                SpeedUp = parserHelper.GetIntFromJson("speedUp"),
                Time = parserHelper.GetIntFromJson("time"),
                Treasure = parserHelper.GetStringFromJson("treasure"),
                View = parserHelper.GetStringFromJson("view"),
                Visible = parserHelper.GetIntFromJson("visible"),
                Capacity = parserHelper.GetIntFromJson("capacity"),
                Disappears = parserHelper.GetBoolFromJson("disappears"),
                FinalTreasure = parserHelper.GetStringFromJson("atreasure")
            };

            // int.Parse throws FormatException on a non-numeric key, which ends the whole parse.
            goldenData.Add(int.Parse(key), golden);
        }
        return goldenData;
    }
}
