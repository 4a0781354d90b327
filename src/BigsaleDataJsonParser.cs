/*
 * Turns a JSON object of big-sale entries, keyed by sale ID, into an array of BigsaleData. Only
 * entries whose enabled field reads "1" are kept. A QuestJsonParserHelper is rebuilt over each
 * level it reads from: the root for validation, each entry, that entry's unlock block and each
 * element of its items array. Typed reads therefore resolve against the right sub-object. The
 * result is sorted by ID as strings, and null comes back when the helper rejects the root.
 */
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using LitJson;

public class BigsaleDataJsonParser
{
    private JsonData actionsJsonData;

    public BigsaleDataJsonParser(JsonData jsonData)
    {
        actionsJsonData = jsonData;
    }

    public BigsaleData[] GetBigsaleData()
    {
        // Starts empty and grows by one slot per kept entry through Array.Resize below, so its
        // length equals the number of enabled entries.
        BigsaleData[] actionsData = new BigsaleData[0];
        QuestJsonParserHelper helper = new QuestJsonParserHelper(actionsJsonData);
        if (!helper.isDataValid(actionsJsonData))
        {
            return null;
        }

        foreach (string key in actionsJsonData.Keys)
        {
            var obj = actionsJsonData[key];
            // Rebinding the helper to this entry makes the order, title, image, time and duration
            // reads below resolve inside it rather than at the root.
            helper = new QuestJsonParserHelper(obj);
         
            var enabled = obj[Consts.JSON.ENABLED].ToString() == "1" ? true : false;
            if (!enabled) continue;

            var action = new BigsaleData();
           
            action.ID = key;
            action.order = helper.GetIntFromJson(Consts.JSON.ORDER);
            action.title = helper.GetStringFromJson(Consts.JSON.TITLE);
            action.personageID = helper.GetIntFromJson(Consts.JSON.IMAGE);
            action.startTime = helper.GetIntFromJson(Consts.JSON.TIME);
            action.duration = helper.GetIntFromJson(Consts.JSON.DURATION);
            // The helper is moved onto the entry's unlock sub-object, so quest, level and levelTo
            // come from there, not from the entry itself.
            helper = new QuestJsonParserHelper(obj[Consts.JSON.UNLOCK]);
            action.unlockQuest = helper.GetIntFromJson(Consts.JSON.QUEST);
            action.unlockLevel = helper.GetIntFromJson(Consts.JSON.LEVEL);
            action.levelTo = helper.GetIntFromJson(Consts.JSON.LEVEL_TO);
            action.items = new List<BigsaleItemData>();

            // ITEMS is walked as an array; every element becomes one BigsaleItemData, kept in the
            // array's order.
            for (int i = 0; i < obj[Consts.JSON.ITEMS].Count; i++) 
            {
                helper = new QuestJsonParserHelper(obj[Consts.JSON.ITEMS][i]);
                var item = new BigsaleItemData();
                item.sid = helper.GetIntFromJson("sID");
                item.count = helper.GetIntFromJson("c");
                item.priceOld = helper.GetIntFromJson(Consts.JSON.PO);
                item.priceNew = helper.GetIntFromJson(Consts.JSON.PN);
                item.items = helper.GetDictIntFromJson(Consts.JSON.ITEMS);
                action.items.Add(item);
            }
            
            System.Array.Resize<BigsaleData>(ref actionsData, actionsData.Length + 1);
            actionsData[actionsData.Length - 1] = action;
        }

        // Ordering uses the string ID, not a number, so IDs "2" and "10" come out as "10", "2".
        actionsData = actionsData.OrderBy((i) => { return i.ID; }).ToArray();

        return actionsData;
    }
}
