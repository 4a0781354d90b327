/*
 * Builds a MoneyDataCollection keyed by the JSON entry key. Unlike the other parsers it keeps
 * every entry, whether enabled or not, and stores the flag for callers to check. A
 * MoneyJsonParserHelper rebuilt over each entry supplies the typed reads. Null comes back when the
 * root fails validation.
 */
using UnityEngine;
using LitJson;
using GameDataModel;

public class MoneyDataParser
{
    private JsonData moneyJsonData;

    public MoneyDataParser(JsonData jsonData)
    {
        moneyJsonData = jsonData;
    }

    public MoneyDataCollection GetMoneyData()
    {
        MoneyDataCollection moneys = new MoneyDataCollection();
        MoneyJsonParserHelper helper = new MoneyJsonParserHelper(moneyJsonData);
        if (!helper.isDataValid(moneyJsonData))
        {
            return null;
        }
        foreach (string key in moneyJsonData.Keys)
        {
            var obj = moneyJsonData[key];
            helper = new MoneyJsonParserHelper(obj);

            var moneyData = new MoneyData();

            // The ID stays the raw string key; it is not parsed.
            moneyData.ID = key;             
            moneyData.DateTo = helper.GetIntFromJson(Consts.JSON.DATE_TO);
            moneyData.DateFrom = helper.GetIntFromJson(Consts.JSON.DATE_FROM);
            moneyData.Social = helper.GetStringFromJson(Consts.JSON.SOCIAL);
            moneyData.Level = helper.GetListIntFromJson(Consts.JSON.LEVEL);
            moneyData.CLevel = helper.GetIntFromJson(Consts.JSON.CLEVEL);
            moneyData.Duration = helper.GetIntFromJson(Consts.JSON.DURATION);
            int enabled = helper.GetIntFromJson(Consts.JSON.ENABLED);
            // The flag is true only when the value is exactly 1; 0, 2 or any other value gives
            // false.
            moneyData.Enabled = enabled == 1 ? true : false;
            moneys.Add(key, moneyData);
        }
        return moneys;
    }   
}

/// <summary>
/// Helper that only binds the node that JsonParserHelper's readers search.
/// </summary>
public class MoneyJsonParserHelper : JsonParserHelper
{
    public MoneyJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
