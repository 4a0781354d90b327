/*
 * Builds the sphere collection from a JSON object keyed by numeric ID, keeping only entries whose
 * enabled is "1" and whose type is "Sphere". Each kept entry's treasure string is read through
 * SphereDataParserHelper. Returns null when isDataValid rejects the input.
 */
using System;
using LitJson;

public class SphereDataParser
{
    private JsonData _jsonData;

    public SphereDataParser(JsonData jsonData)
    {
        this._jsonData = jsonData;
    }

    // Parse "jsonData" and fill SphereDataModel
    public SphereDataCollection GetSpheresData()
    {
        SphereDataCollection dataModel = new SphereDataCollection();
        SphereDataParserHelper jsonParser = new SphereDataParserHelper(this._jsonData);

        if (!jsonParser.isDataValid(this._jsonData))
        {
            return null;
        }

        foreach (string suID in this._jsonData.Keys)
        {
            JsonData suData = this._jsonData[suID];
            jsonParser = new SphereDataParserHelper(suData);
            // enabled must be the exact string "1"; other values such as "true" or "2" skip the
            // entry.
            bool sIsEnabled = suData["enabled"].ToString() == "1";

            // Single unit not enabled or not Sphere type
            if (!sIsEnabled || suData["type"].ToString() != "Sphere")
            {
                continue;
            }

            var newSphere = new SphereData
            {
                ID = int.Parse(suID),
                Treasure = jsonParser.GetStringFromJson("treasure")
            };

            dataModel.Add(int.Parse(suID), newSphere);
        }
        return dataModel;
    }
}
