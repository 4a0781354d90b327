/*
 * Turns a JSON object keyed by numeric IDs into an InvaderDataCollection. Only entries whose type
 * is Invader are kept. Each kept entry gets its development data from the helper and a list of
 * treasure names from devel.req.
 */
using System.Collections.Generic;
using GameDataModel;
using LitJson;

public class InvaderDataParser
{
    private readonly JsonData jsonData;

    public InvaderDataParser(JsonData jsonData)
    {
        this.jsonData = jsonData;
    }

    public InvaderDataCollection GetInvaderData()
    {
        var invaderDataCollection = new InvaderDataCollection();
        var invaderHelper = new InvaderDataJsonParserHelper(jsonData);

        // When the helper rejects the root, null is returned instead of an empty collection.
        if (!invaderHelper.isDataValid(jsonData)) return null;

        foreach (string b in jsonData.Keys)
        {
            var jsonObject = jsonData[b];
            // A fresh helper per entry, so GetDevelFromJson reads this entry and not the root.
            invaderHelper = new InvaderDataJsonParserHelper(jsonObject);
            if (jsonObject["type"].ToString() != "Invader") continue;

            var list = new List<string>();
            // Reads req keys "1" up to the key count, so keys must run consecutively from 1; three
            // keys give treasures from "1", "2" and "3".
            for (int i = 1;
                i <
                jsonObject["devel"]["req"].Keys.Count + 1;
                i++) list.Add(jsonObject["devel"]["req"][i.ToString()]["treasure"].ToString());


            var invData = new InvaderData
            {
                Id = int.Parse(b),
                Devel = invaderHelper.GetDevelFromJson(),
                treasures = list
            };
            invaderDataCollection.Add(int.Parse(b), invData);
        }

        return invaderDataCollection;
    }
}
