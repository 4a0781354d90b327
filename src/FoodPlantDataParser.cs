/*
 * Parses enabled JSON entries of type "Tree" into FoodPlantData records and stores them in a
 * FoodPlantDataCollection keyed by the numeric ID string. GetTreesData returns null when the root
 * fails the helper's validity check and skips disabled or non-"Tree" entries. Every field is read
 * through a helper built on that entry alone. Price, In and Out are int-to-int maps from the
 * helper, and the rest are plain ints and strings.
 */
using GameDataModel;

public class FoodPlantDataParser
{
    private LitJson.JsonData jsonData;

    public FoodPlantDataParser(LitJson.JsonData jsonData)
    {
        this.jsonData = jsonData;
    }

    /// <summary>
    /// "Tree" is the same type string that IndexerDataParser maps to GameDataType.FoodPlants.
    /// </summary>
    public FoodPlantDataCollection GetTreesData()
    {
        var foodPlantData = new FoodPlantDataCollection();

        FoodPlantJsonParserHelper parserHelper = new FoodPlantJsonParserHelper(jsonData);

        if (!parserHelper.isDataValid(jsonData))
        {
            return null;
        }

        foreach (string key in jsonData.Keys)
        {
            LitJson.JsonData data = jsonData[key];
            parserHelper = new FoodPlantJsonParserHelper(data);

            bool enabled = ((object)data["enabled"]).ToString() == "1";

            // The type check is case-sensitive, so "tree" is skipped.
            if (!enabled || ((object)data["type"]).ToString() != "Tree")
            {
                continue;
            }

            var plants = new GameDataModel.FoodPlantData
            {
                ID = int.Parse(key),
                Base = parserHelper.GetIntFromJson("base"),
                Level = parserHelper.GetIntFromJson("level"),
                Skip = parserHelper.GetIntFromJson("skip"),
                SpeedUp = parserHelper.GetIntFromJson("speedup"),
                Treasure = parserHelper.GetStringFromJson("treasure"),
                View = parserHelper.GetStringFromJson("view"),
                Visible = parserHelper.GetIntFromJson("visible"),
                Price = parserHelper.GetDictIntFromJson("price"),
                In = parserHelper.GetDictIntFromJson("in"),
                Out = parserHelper.GetDictIntFromJson("out"),
                Time = parserHelper.GetIntFromJson("time"),
                Capacity = parserHelper.GetIntFromJson("capacity")
            };
            
            foodPlantData.Add(int.Parse(key), plants);
        }
        return foodPlantData;
    }
}
