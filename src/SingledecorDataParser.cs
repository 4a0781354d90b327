/*
 * Builds the Singledecor collection from a JSON object keyed by numeric ID, keeping only entries
 * whose enabled is "1" and whose type is "Singledecor". Each kept entry gets its ID and its
 * development data from SingledecorJsonParserHelper. Returns null when isDataValid rejects the
 * input.
 */
using System;
using LitJson;
using GameDataModel;

public class SingledecorDataParser
{
    private JsonData singledecorJsonData;

    public SingledecorDataParser(JsonData jsonData)
    {
        this.singledecorJsonData = jsonData;
    }

    // Parse "jsonData" and fill SingledecorDataModel
    public SingledecorDataCollection GetSingledecorData()
    {
        SingledecorDataCollection dataModel = new SingledecorDataCollection();
        SingledecorJsonParserHelper suJsonParser = new SingledecorJsonParserHelper(this.singledecorJsonData);

        if (!suJsonParser.isDataValid(this.singledecorJsonData))
        {
            return null;
        }

        // Each key becomes an int ID; a non-numeric key makes int.Parse throw and ends the whole
        // parse.
        foreach (string suID in this.singledecorJsonData.Keys)
        {
            JsonData suData = this.singledecorJsonData[suID];
            suJsonParser = new SingledecorJsonParserHelper(suData);
            bool sIsEnabled = suData["enabled"].ToString() == "1";

            // Single unit not enabled or not Singledecor type
            if (!sIsEnabled || (suData["type"].ToString() != "Singledecor" && suData["type"].ToString() != "Singledecor"))
            {
                continue;
            }
            var newSingledecor = new SingledecorData();
            newSingledecor.ID = int.Parse(suID);
            // Level is not set here and keeps its default.
            newSingledecor.Devel = suJsonParser.GetDevelFromJson();

            dataModel.Add(int.Parse(suID), newSingledecor);
        }
        return dataModel;
    }
}
