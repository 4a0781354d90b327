/*
 * Turns a JSON object keyed by numeric IDs into a LampDataCollection, keeping only entries whose
 * enabled value is "1" and whose type is Lamp, each mapped field by field through a per-entry
 * helper.
 */
using GameDataModel;
using LitJson;

public class LampDataParser
{
    private JsonData lampJsonData;

    public LampDataParser(JsonData jsonData)
    {
        lampJsonData = jsonData;
    }

    public LampDataCollection GetLampData()
    {
        var lampDataCollection = new LampDataCollection();
        var lampHelper = new LampJsonParserHelper(lampJsonData);

        // A root the helper rejects gives null, not an empty collection.
        if (!lampHelper.isDataValid(lampJsonData)) return null;

        foreach (string b in lampJsonData.Keys)
        {
            var jsonObject = lampJsonData[b];
            lampHelper = new LampJsonParserHelper(jsonObject);
            // Compares the text form, so the value must read exactly "1"; any other value skips
            // the entry.
            var enabled = jsonObject["enabled"].ToString() == "1";
            if (!enabled || jsonObject["type"].ToString() != "Lamp") continue;

            var lampData = new LampData();
            lampData.ID = int.Parse(b);
            lampData.Description = lampHelper.GetStringFromJson("description");
            lampData.Preview = lampHelper.GetStringFromJson("preview");
            lampData.Title = lampHelper.GetStringFromJson("title");
            lampData.Treasure = lampHelper.GetStringFromJson("treasure");
            lampData.View = lampHelper.GetStringFromJson("view");
            lampData.Visible = lampHelper.GetIntFromJson("visible");
            lampData.Require = lampHelper.GetDictIntFromJson("needForClick");

            lampDataCollection.Add(int.Parse(b), lampData);
        }

        return lampDataCollection;
    }
}
