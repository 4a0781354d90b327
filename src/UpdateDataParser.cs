/*
 * Turns update JSON into UpdateData entries and finds the latest update per platform.
 * GetUpdateData reads the "updates" object and builds one entry per key, using a fresh helper for
 * each entry. The two GetCurrentUpdate methods scan one platform's map under "updatelist", whose
 * keys are update IDs and whose values are times.
 */
using System;
using System.Collections.Generic;
using GameDataModel;
using LitJson;
using UnityEngine;


public class UpdateDataParser
{
    private JsonData updateJsonData;

    public UpdateDataParser(JsonData jsonData)
    {
        updateJsonData = jsonData;
    }

    public UpdateDataCollection GetUpdateData()
    {
        UpdateDataCollection uDColl = new UpdateDataCollection();

        UpdateJsonParserHelper helper = new UpdateJsonParserHelper(updateJsonData["updates"]);
        // Returns null, not an empty collection, when isDataValid reports false.
        if (!helper.isDataValid(updateJsonData["updates"]))
        {
            return null;
        }

        foreach (string key in updateJsonData["updates"].Keys)
        {
            JsonData unitData = updateJsonData["updates"][key];
            helper = new UpdateJsonParserHelper(unitData);


            UpdateData uD = new UpdateData();
            uD.ID = key;
            uD.Description = helper.GetStringFromJson("description");
            uD.Items = helper.GetDictIntFromJson("items");
            uD.Order = helper.GetIntFromJson("order");
            uD.Parent = helper.GetStringFromJson("parent");
            uD.Pos = helper.GetStringFromJson("pos");
            uD.Preview = helper.GetStringFromJson("preview");
            uD.Quest = helper.GetIntFromJson("quests");
            uD.Title = helper.GetStringFromJson("title");
            uD.Social = helper.GetSocial();

            uDColl.Add(key, uD);
        }

        return uDColl;
    }

    public int GetCurrentUpdateTime(string social)
    {
        int time = 0;
        JsonData upDateData = updateJsonData["updatelist"][social];

        foreach (string key in upDateData.Keys)
        {
            // Keeps the largest parsed value, or 0 when the map is empty or holds no positive
            // value. For {"a": 100, "b": 250} the result is 250. Int32.Parse throws on a
            // non-integer value.
            if (Int32.Parse(upDateData[key].ToString()) > time) time = Int32.Parse(upDateData[key].ToString());
        }

        return time;
    }

    public string GetCurrentUpdateID(string social)
    {
        string id = "u59f86401e5fad";
        int time = 0;
        JsonData upDateData = updateJsonData["updatelist"][social];

        foreach (string key in upDateData.Keys)
        {
            if (Int32.Parse(upDateData[key].ToString()) > time) time = Int32.Parse(upDateData[key].ToString());
        }

        // Picks the key holding the largest time. On a tie the last key enumerated wins, so {"a":
        // 100, "b": 250, "c": 250} yields "c". With no match, the built-in default ID is returned.
        foreach (string key in upDateData.Keys)
        {
            if (Int32.Parse(upDateData[key].ToString()) == time)
            {
                id = key;
            }
        }

        return id;
    }
}

public class UpdateJsonParserHelper : JsonParserHelper
{
    public UpdateJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }

    public List<string> GetSocial()
    {
        List<string> sD = new List<string>();
        // Only the keys of the social object are kept and their values are ignored; a missing
        // object gives an empty list.
        if (dataToSearch.Keys.Contains("social"))
        {
            foreach (string key in dataToSearch["social"].Keys)
            {
                sD.Add(key);
            }
        }

        return sD;
    }
}
