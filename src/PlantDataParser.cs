/*
 * Builds a PlantDataCollection keyed by int plant ID from JSON entries that are enabled ("1") and
 * whose type equals TYPE_PLANT_STRING. A PlantJsonParserHelper rebuilt over each entry reads its
 * scalars, strings and the outs, price and require dictionaries into a PlantData. Disabled or
 * other-type entries are skipped. Null comes back when the root fails validation.
 */
using UnityEngine;
using LitJson;
using GameDataModel;

public class PlantDataParser
{
    private JsonData plantJsonData;

    public PlantDataParser(JsonData jsonData)
    {
        plantJsonData = jsonData;
    }

    public PlantDataCollection GetPlantData()
    {
        PlantDataCollection plants = new PlantDataCollection();
        PlantJsonParserHelper helper = new PlantJsonParserHelper(plantJsonData);
        // Validation is done on the root object before any entry is touched.
        if (!helper.isDataValid(plantJsonData))
        {
            return null;
        }

        foreach (string key in plantJsonData.Keys)
        {
            var obj = plantJsonData[key];
            // Rebinding the helper lets the named reads below resolve inside this entry.
            helper = new PlantJsonParserHelper(obj);

            // Only the exact string "1" counts as enabled; the enabled and type fields are read
            // from every entry, kept or not.
            var enabled = obj[Consts.JSON.ENABLED].ToString() == "1";
            var type = obj[Consts.JSON.TYPE].ToString();

            if (enabled && type == Consts.JSON.TYPE_PLANT_STRING)
            {
                var plantData = new PlantData();
                // The key has to be numeric; int.Parse throws otherwise, and the same value is
                // used as the dictionary key.
                plantData.ID = int.Parse(key);
                plantData.Level = helper.GetIntFromJson(Consts.JSON.LEVEL);
                plantData.LevelTime = helper.GetIntFromJson(Consts.JSON.LEVEL_TIME);
                plantData.Order = helper.GetIntFromJson(Consts.JSON.ORDER);
                plantData.Outs = helper.GetDictIntFromJson(Consts.JSON.OUTS);
                plantData.Preview = helper.GetStringFromJson(Consts.JSON.PREVIEW);
                plantData.Price = helper.GetDictIntFromJson(Consts.JSON.PRICE);
                plantData.Speedup = helper.GetStringFromJson(Consts.JSON.SPEEDUP);
                plantData.View = helper.GetStringFromJson(Consts.JSON.VIEW);
                plantData.Visible = helper.GetIntFromJson(Consts.JSON.VISIBLE);
                plantData.Require = helper.GetDictIntFromJson(Consts.JSON.REQUIRE);                

                plants.Add(int.Parse(key), plantData);
            }
        }

        return plants;
    }
}

/// <summary>
/// Helper that only binds the node that JsonParserHelper's readers search.
/// </summary>
public class PlantJsonParserHelper : JsonParserHelper
{
    public PlantJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
