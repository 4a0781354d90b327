/*
 * Turns a JSON object keyed by numeric IDs into a LandsDataCollection. Only entries with enabled
 * "1" and type Lands are kept. Each field is read through a per-entry LandsJsonParserHelper, whose
 * GetShop builds the nested shop table.
 */
using GameDataModel;
using LitJson;

public class LandsDataParser
{
    private JsonData jsonData;

    public LandsDataParser(JsonData jsonData)
    {
        this.jsonData = jsonData;
    }

    public LandsDataCollection GetLandsData()
    {
        var LandsDataCollection = new LandsDataCollection();
        var LandsHelper = new LandsJsonParserHelper(jsonData);

        // A root the helper rejects gives null, not an empty collection.
        if (!LandsHelper.isDataValid(jsonData)) return null;

        foreach (string b in jsonData.Keys)
        {
            var jsonObject = jsonData[b];
            // Rebuilt per entry because GetShop and the field getters read from the node given to
            // the constructor.
            LandsHelper = new LandsJsonParserHelper(jsonObject);
            var enabled = jsonObject["enabled"].ToString() == "1";
            if (!enabled || jsonObject["type"].ToString() != "Lands") continue;

            var LandsData = new LandsData();
            LandsData.ID = int.Parse(b);
            LandsData.Cookie = LandsHelper.GetListIntFromJson("cookie");
            LandsData.Description = LandsHelper.GetStringFromJson("description");
            LandsData.Preview = LandsHelper.GetStringFromJson("preview");
            LandsData.Techno = LandsHelper.GetListIntFromJson("techno");
            LandsData.Title = LandsHelper.GetStringFromJson("title");
            LandsData.Treasure = LandsHelper.GetStringFromJson("treasure");
            LandsData.View = LandsHelper.GetStringFromJson("view");
            LandsData.Visible = LandsHelper.GetIntFromJson("visible");

            LandsData.Ttechno = LandsHelper.GetIntFromJson("ttechno");
            LandsData.Shop = LandsHelper.GetShop();
            LandsDataCollection.Add(int.Parse(b), LandsData);
        }

        return LandsDataCollection;
    }
}
