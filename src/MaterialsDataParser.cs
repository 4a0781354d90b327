/*
 * Turns a JSON object keyed by numeric IDs into a MaterialsDataCollection. It keeps entries whose
 * type is Material or Luckybag, unless their enabled flag is explicitly "0". Each kept entry is
 * copied field by field through a per-entry MaterialsJsonParserHelper. Bags also get their item
 * lists, and every entry gets its search parameters.
 */
using GameDataModel;
using LitJson;

public class MaterialsDataParser
{
    private JsonData materialsJsonData;

    public MaterialsDataParser(JsonData jsonData)
    {
        materialsJsonData = jsonData;
    }


    public MaterialsDataCollection GetMaterialsData()
    {
        var materialDataCollection = new MaterialsDataCollection();
        var helper = new MaterialsJsonParserHelper(materialsJsonData);

        // A root the helper rejects gives null, not an empty collection.
        if (!helper.isDataValid(materialsJsonData))
        {
            return null;
        }

        foreach (string b in materialsJsonData.Keys)
        {
            var jsonObject = materialsJsonData[b];
            helper = new MaterialsJsonParserHelper(jsonObject);
            var isMaterial = jsonObject["type"].ToString() == "Material";
            var isBag = jsonObject["type"].ToString() == "Luckybag";

            // Skips entries with an enabled key reading "0"; entries without an enabled key still
            // pass. Any type other than Material or Luckybag is skipped too.
            if ((jsonObject.Keys.Contains("enabled") && jsonObject["enabled"].ToString() == "0") || (!isBag && !isMaterial)) continue;

            var materialsData = new MaterialsData();
            // Only bags read items, so LuckyBagItems stays null for plain materials.
            if (isBag) materialsData.LuckyBagItems = helper.GetItems();
            materialsData.ID = int.Parse(b);
            materialsData.Market = helper.GetIntFromJson("market");
            materialsData.Enabled = helper.GetIntFromJson("enabled");
            materialsData.New = helper.GetIntFromJson("new");
            materialsData.Visible = helper.GetIntFromJson("visible");
            materialsData.Order = helper.GetIntFromJson("order");
            materialsData.Preview = helper.GetStringFromJson("preview");
            materialsData.Backview = helper.GetStringFromJson("backview");
            materialsData.Title = helper.GetStringFromJson("title");
            materialsData.Description = helper.GetStringFromJson("description");
            materialsData.Price = helper.GetDictIntFromJson("price");
            materialsData.Level = helper.GetIntFromJson("level");
            materialsData.Cost = helper.GetIntFromJson("cost");
            materialsData.Experience = helper.GetIntFromJson("experience");
            materialsData.Mtype = helper.GetIntFromJson("mtype");
            materialsData.Collection = helper.GetIntFromJson("collection");
            materialsData.IsLog = helper.GetIntFromJson("islog");
            materialsData.Free = helper.GetIntFromJson("free");
            materialsData.Type = helper.GetStringFromJson("type");
            materialsData.ConvertOnSetUp = helper.GetIntFromJson("convertOnSetup");
            // Empty list when the entry has no search section.
            materialsData.SearchParameters = helper.GetSearchParameters();

            materialDataCollection.Add(int.Parse(b), materialsData);
        }


        return materialDataCollection;
    }
}
