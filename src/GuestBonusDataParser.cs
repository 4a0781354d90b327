/*
 * Reads enabled "Guests" entries from an ID-keyed JSON object into GuestBonusData records and uses
 * each key as the Sid. The root must pass the helper's validity check, or the method returns null.
 * The collected list is returned sorted by Order in ascending order.
 */
using System.Collections.Generic;
using System.Linq;

public class GuestBonusDataParser
{
    private LitJson.JsonData guestBonusJsonData;

    public GuestBonusDataParser(LitJson.JsonData jsonData)
    {
        guestBonusJsonData = jsonData;
    }

    public List<GameDataModel.GuestBonusData> GetGuestBonuses()
    {
        var guestBonusData = new List<GameDataModel.GuestBonusData>();

        GuestBonusParserHelper parserHelper = new GuestBonusParserHelper(guestBonusJsonData);

        if (!parserHelper.isDataValid(guestBonusJsonData))
        {
            return null;
        }

        foreach (string key in guestBonusJsonData.Keys)
        {
            LitJson.JsonData jsonData = guestBonusJsonData[key];
            parserHelper = new GuestBonusParserHelper(jsonData);

            bool enabled = ((object)jsonData["enabled"]).ToString() == "1";
            bool typeIsValid = ((object)jsonData["type"]).ToString() == "Guests";
            if (!enabled || !typeIsValid)
            {
                continue;
            }

            // The JSON key "count" fills ActionsCount, and "outs" fills Outs.
            var guestBonusDataModel = new GameDataModel.GuestBonusData
            {
                Sid = int.Parse(key),
                Outs = parserHelper.GetDictIntFromJson("outs"),
                ActionsCount = parserHelper.GetIntFromJson("count"),
                Order = parserHelper.GetIntFromJson("order")
            };

            guestBonusData.Add(guestBonusDataModel);
        }

        // OrderBy is stable, so entries with equal Order keep their JSON order; for example,
        // orders 2, 1, 2 come out as 1, 2, 2.
        return guestBonusData.OrderBy(x => x.Order).ToList();
    }
}
