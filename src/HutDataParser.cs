/*
 * Parses enabled "Hut" entries into a HutDataCollection keyed by ID and returns null when the root
 * fails the helper's validity check. Each entry's nested bear and devel data is read through a
 * HutJsonParserHelper built on that entry. This way the helper's bear parsing sees the entry's own
 * regularBears and donateBears.
 */
using GameDataModel;

public class HutDataParser
{
    private readonly LitJson.JsonData _hutHutJson;

    public HutDataParser(LitJson.JsonData hutJson)
    {
        this._hutHutJson = hutJson;
    }

    public HutDataCollection GetWigwamData()
    {
        var hutData = new HutDataCollection();

        HutJsonParserHelper parserHelper = new HutJsonParserHelper(_hutHutJson);

        if (!parserHelper.isDataValid(_hutHutJson))
        {
            return null;
        }

        foreach (string key in _hutHutJson.Keys)
        {
            LitJson.JsonData jsonData = _hutHutJson[key];
            parserHelper = new HutJsonParserHelper(jsonData);

            bool enabled = ((object)jsonData["enabled"]).ToString() == "1";

            if (!enabled || ((object)jsonData["type"]).ToString() != "Hut")
            {
                continue;
            }

            // The "materials" key fills MiningMaterialAndTime.
            var data = new HutData
            {
                ID = int.Parse(key),
                Type = parserHelper.GetStringFromJson("type"),
                MiningMaterialAndTime = parserHelper.GetDictIntFromJson("materials"),
                Bears = parserHelper.ParseBears(),
                Devel = parserHelper.GetDevelFromJson()
            };

            hutData.Add(int.Parse(key), data);
        }

        return hutData;
    }
}
