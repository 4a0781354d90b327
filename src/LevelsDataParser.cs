/*
 * Turns a JSON object keyed by level numbers into a LevelsDataCollection. There is no type or
 * enabled filter, so every key becomes a level.
 */
using GameDataModel;
using LitJson;

public class LevelsDataParser
{
    private JsonData levelsJsonData;

    public LevelsDataParser(JsonData jsonData)
    {
        levelsJsonData = jsonData;
    }

    public LevelsDataCollection GetLevelsData()
    {
        var levelsDataCollection = new LevelsDataCollection();
        var helper = new LevelsParserHelper(levelsJsonData);

        // A root the helper rejects gives null, not an empty collection.
        if (!helper.isDataValid(levelsJsonData))
        {
            return null;
        }

        foreach (string b in levelsJsonData.Keys)
        {
            var jsonObject = levelsJsonData[b];
            helper = new LevelsParserHelper(jsonObject);

            var levelsData = new LevelsData();
            levelsData.Level = int.Parse(b);
            levelsData.Experience = helper.GetIntFromJson("experience");
            levelsData.Bonus = helper.GetDictIntFromJson("bonus");
            // The JSON field is energy, stored as EnergyLimit.
            levelsData.EnergyLimit = helper.GetIntFromJson("energy");
            levelsData.Jam = helper.GetIntFromJson("jam");

            levelsDataCollection.Add(int.Parse(b), levelsData);
        }

        return levelsDataCollection;
    }
}
