/*
 * Builds the resource collection from a JSON object keyed by item ID. An entry is kept only when
 * its type is Resource and enabled is not "0". Its fields are read through a
 * ResourcesJsonParserHelper aimed at that entry, and it is stored under the parsed item ID. An
 * invalid root returns null rather than an empty collection.
 */
using GameDataModel;
using LitJson;

public class ResourcesDataParser {
    private JsonData resourcesJsonData;

    public ResourcesDataParser(JsonData jsonData) {
        this.resourcesJsonData = jsonData;
    }


    public ResourceDataCollection GetResourcesData() {
        ResourceDataCollection resourcesData = new ResourceDataCollection();

        ResourcesJsonParserHelper jsonHelper = new ResourcesJsonParserHelper(resourcesJsonData);
        if (!jsonHelper.isDataValid(resourcesJsonData))
            return null;

        foreach (string itemID in resourcesJsonData.Keys) {
            JsonData resourceData_raw = resourcesJsonData[itemID];
            jsonHelper = new ResourcesJsonParserHelper(resourceData_raw);

            // Together the two lines keep an entry when type is exactly "Resource" and enabled is
            // anything other than "0". So Resource with "1" is kept, while Resource with "0", or
            // any other type, is skipped.
            bool validData = resourceData_raw["type"].ToString() == "Resource";
            validData = !(resourceData_raw["enabled"].ToString() == "0" || !validData);
            if (!validData)
                continue;

            ResourceData modelResourceData = new ResourceData();

            modelResourceData.ID = int.Parse(itemID);

            // Missing numeric keys become 0 and missing strings become string.Empty, so absent
            // fields do not stop the entry.
            modelResourceData.Base = jsonHelper.GetIntFromJson("base");
            modelResourceData.Capacity = jsonHelper.GetIntFromJson("capacity");
            modelResourceData.FTreasure = jsonHelper.GetStringFromJson("ftreasure");
            modelResourceData.JobTime = jsonHelper.GetIntFromJson("jobtime");
            // kick, require, outs and price accept either an array or an object of int keys to int
            // values.
            modelResourceData.Kicks = jsonHelper.GetDictIntFromJson("kick");
            modelResourceData.Require = jsonHelper.GetDictIntFromJson("require");
            modelResourceData.Level = jsonHelper.GetIntFromJson("level");
            modelResourceData.Outs = jsonHelper.GetDictIntFromJson("outs");
            modelResourceData.Preview = jsonHelper.GetStringFromJson("preview");
            modelResourceData.Price = jsonHelper.GetDictIntFromJson("price");
            modelResourceData.Treasure = jsonHelper.GetStringFromJson("treasure");
            modelResourceData.View = jsonHelper.GetStringFromJson("view");
            modelResourceData.Visible = jsonHelper.GetIntFromJson("visible");

            // The key is the same parsed item ID that is stored in ID.
            resourcesData.Add(int.Parse(itemID), modelResourceData);
        }

        return resourcesData;
    }
}
