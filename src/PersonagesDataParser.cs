/*
 * Builds a PersonageDataCollection keyed by int ID from JSON entries that are enabled ("1") and
 * whose type equals TYPE_PERSONAGE. Entries with no enabled key are logged and skipped before that
 * field is read. For kept entries, a PersonagesJsonParserHelper bound to the entry reads the int
 * flags and text fields into a PersonagesData. Null comes back when the root fails validation.
 */
using UnityEngine;
using LitJson;
using GameDataModel;
using CustomLogger;

public class PersonagesDataParser
{
    private readonly JsonData personageJsonData;

    public PersonagesDataParser(JsonData jsonData)
    {
        personageJsonData = jsonData;
    }

    public PersonageDataCollection GetPersonageData()
    {
        PersonageDataCollection personages = new PersonageDataCollection();
        PersonagesJsonParserHelper helper = new PersonagesJsonParserHelper(personageJsonData);
        if (!helper.isDataValid(personageJsonData))
        {
            return null;
        }

        foreach (string key in personageJsonData.Keys)
        {
            var obj = personageJsonData[key];
            helper = new PersonagesJsonParserHelper(obj);

            // Checking for the key first means a missing enabled field leads to a log line and a
            // skip, not a read of an absent key.
            if (!obj.Keys.Contains(Consts.JSON.ENABLED))
            {
                DebugLogger.Log(this, "Key not found!", LogColor.RED, LogPriority.HIGH);
                continue;
            }

            var enabled = obj[Consts.JSON.ENABLED].ToString() == "1";
            // The type is read only after the enabled check, and has to be present in every entry
            // that reaches this point.
            var type = obj[Consts.JSON.TYPE].ToString();

            if (enabled && type == Consts.JSON.TYPE_PERSONAGE)
            {
                // ID comes from the key, which has to be numeric for int.Parse; every other field
                // is read through the helper bound to this entry.
                var personageData = new PersonagesData() {
                    ID = int.Parse(key),
                    Market = helper.GetIntFromJson(Consts.JSON.MARKET),
                    Enabled = helper.GetIntFromJson(Consts.JSON.ENABLED),
                    New = helper.GetIntFromJson(Consts.JSON.NEW),
                    Visible = helper.GetIntFromJson(Consts.JSON.VISIBLE),
                    Order = helper.GetIntFromJson(Consts.JSON.ORDER),
                    Preview = helper.GetStringFromJson(Consts.JSON.PREVIEW),
                    Backview = helper.GetStringFromJson(Consts.JSON.BACKVIEW),
                    Title = helper.GetStringFromJson(Consts.JSON.TITLE),
                    Description = helper.GetStringFromJson(Consts.JSON.DESCRIPTION)
                };
                personages.Add(int.Parse(key), personageData);
            }
        }

        return personages;
    }
}

/// <summary>
/// Helper that only binds the node that JsonParserHelper's readers search.
/// </summary>
public class PersonagesJsonParserHelper : JsonParserHelper
{
    public PersonagesJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
