/*
 * Reads a hut entry's bears and their action slots from the JSON object the helper wraps.
 * ParseBears puts regular bears first and donate bears after them; each kind is converted by its
 * own method, and both use ParseActionSlots. Values are parsed from their text with int.Parse, so
 * numbers and numeric strings both work, and a non-numeric value throws out of the whole parse.
 */
using System.Collections.Generic;
using GameDataModel;

public class HutJsonParserHelper : JsonParserHelper
{
    public HutJsonParserHelper(LitJson.JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }

    public List<BearData> ParseBears()
    {
        List<BearData> allBears = new List<BearData>();

        List<BearData> regularBears = this.ParseRegularBears();
        List<BearData> donateBears = this.ParseDonateBears();

        allBears.AddRange(regularBears);
        allBears.AddRange(donateBears);

        return allBears;
    }

    private List<BearData> ParseRegularBears()
    {
        // Reads from the wrapped object, so this helper must be built on a single hut entry, not
        // on the root object.
        LitJson.JsonData regularBearsData = dataToSearch["regularBears"];
        List<BearData> allRegularBears = new List<BearData>();

        foreach (string key in regularBearsData.Keys)
        {
            LitJson.JsonData data = regularBearsData[key];
            // Regular bears have no lifetime and unlock by level. Their unlock price is the entry
            // under key "3" of their price object.
            var bearData = new BearData
            {
                Sid = int.Parse(((object) data["bearID"]).ToString()),
                LifeTime = 0,
                RequiredLevel = int.Parse(((object) data["level"]).ToString()),
                UnlockPrice = int.Parse(((object) data["price"]["3"]).ToString()),
                IsDonate = false,
                ActionSlots = this.ParseActionSlots(data["actionSlots"])
            };
            allRegularBears.Add(bearData);
        }

        return allRegularBears;
    }

    private List<BearData> ParseDonateBears()
    {
        LitJson.JsonData donateBearsData = dataToSearch["donateBears"];
        List<BearData> allDonateBears = new List<BearData>();

        foreach (string key in donateBearsData.Keys)
        {
            LitJson.JsonData data = donateBearsData[key];
            // Donate bears get RequiredLevel 0 and a lifetime, and their price sits one level
            // deeper, under unlock, then price, then "3".
            var bearData = new BearData
            {
                Sid = int.Parse(((object) data["bearID"]).ToString()),
                LifeTime = int.Parse(((object) data["lifetime"]).ToString()),
                RequiredLevel = 0,
                UnlockPrice = int.Parse(((object) data["unlock"]["price"]["3"]).ToString()),
                IsDonate = true,
                ActionSlots = this.ParseActionSlots(data["actionSlots"])
            };
            allDonateBears.Add(bearData);
        }

        return allDonateBears;
    }

    private List<BearActionSlotData> ParseActionSlots(LitJson.JsonData slotsJson)
    {
        List<BearActionSlotData> allActionSlots = new List<BearActionSlotData>();

        foreach (string key in slotsJson.Keys)
        {
            LitJson.JsonData slotJson = slotsJson[key];
            // A slot without a price key costs 0, and an empty level text means level 0, so
            // {"maxCapacity":"5","level":""} gives Capacity 5, UnlockPrice 0 and RequiredLevel 0.
            var slotData = new BearActionSlotData
            {
                Capacity = int.Parse(((object) slotJson["maxCapacity"]).ToString()),
                UnlockPrice = slotJson.Keys.Contains("price") ? int.Parse(((object) slotJson["price"]["3"]).ToString()) : 0,
                RequiredLevel = string.IsNullOrEmpty(((object)slotJson["level"]).ToString()) ? 0 : int.Parse(((object) slotJson["level"]).ToString())
            };
            allActionSlots.Add(slotData);
        }

        return allActionSlots;
    }
}
