/*
 * Builds a ChangerDataCollection from a JSON object whose keys are numeric entity IDs. Only
 * entries with "enabled" equal to "1" and "type" equal to "Changer" are kept. A helper over the
 * whole object gates the run through isDataValid, and null is returned if it fails. Each kept
 * entry then gets its own helper, which reads the target sid under "changeTo" and the "needchange"
 * flag.
 */
using LitJson;

public class ChangerDataParser
{
    #region Fields
    private readonly JsonData jsonData;
    #endregion

    #region Constructors
    public ChangerDataParser(JsonData jsonData)
    {
        this.jsonData = jsonData;
    }
    #endregion

    #region Methods
    public GameDataModel.ChangerDataCollection GetChangersData()
    {
        var changerDataCollection = new GameDataModel.ChangerDataCollection();
        var helper = new ChangerParserHelper(jsonData);
        if (!helper.isDataValid(jsonData))
            return null;

        foreach (string changerID in jsonData.Keys)
        {
            JsonData entity = jsonData[changerID];
            // The comparison is on text, so only a value whose string form is exactly "1" counts
            // as enabled.
            bool isBuilding = entity["enabled"].ToString() == "1";
            if (!isBuilding || entity["type"].ToString() != "Changer")
                continue;

            helper = new ChangerParserHelper(entity);
            var data = new GameDataModel.ChangerData
            {
                newSID = helper.GetNewSID(),
                needChange = helper.GetBoolFromJson("needchange")
            };
            changerDataCollection.Add(int.Parse(changerID), data);
        }

        return changerDataCollection;
    }
    #endregion

    #region Nested
    private class ChangerParserHelper : JsonParserHelper
    {
        public ChangerParserHelper(JsonData dataToSearch)
        {
            this.dataToSearch = dataToSearch;
        }

        public int GetNewSID()
        {
            if (!dataToSearch.Keys.Contains("changeTo")
                || !dataToSearch["changeTo"].Keys.Contains("sid"))
                return 0;

            var sid = dataToSearch["changeTo"]["sid"];
            // Example: {"changeTo":{"sid":"42"}} gives 42, while a missing key or a null or empty
            // sid gives 0.
            return sid == null || string.IsNullOrEmpty(sid.ToString()) ? 0 :
                int.Parse(sid.ToString());
        }
    }
    #endregion
}
