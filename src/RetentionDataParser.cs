/*
 * Builds retention entries from a JSON object keyed by item ID, keeping only items whose type is
 * MBox. Fixed fields are read straight from the node, devel goes through
 * RetentionJsonParserHelper, and each entry is stored under its parsed item ID. An invalid root
 * returns null.
 */
using GameDataModel;
using LitJson;

public class RetentionDataParser {
    private JsonData retentionJsonData;

    public RetentionDataParser(JsonData jsonData) {
        this.retentionJsonData = jsonData;
    }

    public RetentionDataCollection GetRetentionData() {
        RetentionDataCollection retentionData = new RetentionDataCollection();

        RetentionJsonParserHelper jsonHelper = new RetentionJsonParserHelper(retentionJsonData);
        if (!jsonHelper.isDataValid(retentionJsonData))
            return null;

        foreach (string itemID in retentionJsonData.Keys) {
            JsonData resourceData_raw = retentionJsonData[itemID];
            jsonHelper = new RetentionJsonParserHelper(resourceData_raw);
            if (resourceData_raw["type"].ToString() != "MBox")
                continue;

            RetentionData retention = new RetentionData();

            // Unlike the helper getters, these direct reads expect the keys to be present and
            // quest to be integer text.
            retention.title = resourceData_raw["title"].ToString();
            retention.description = resourceData_raw["description"].ToString();
            retention.questId = int.Parse(resourceData_raw["quest"].ToString());
            retention.devel = jsonHelper.GetRetentionDevelFromJson();
            // time is read from index 1 of final, and mainRewardSid from the first item of
            // final.materials.m.
            retention.time = int.Parse(resourceData_raw["final"][1].ToString());
            retention.mainRewardSid = int.Parse(resourceData_raw["final"]["materials"]["m"][0].ToString());

            retentionData.Add(int.Parse(itemID), retention);
        }

        return retentionData;
    }
}
