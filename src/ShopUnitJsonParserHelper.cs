/*
 * Reads a shop unit's "instance" object into a UnitInstance. The level and p dictionaries come
 * through the inherited GetDictIntFromJson, and each key of "cost" becomes one currency-to-price
 * dictionary.
 */
using GameDataModel;
using LitJson;
using System.Collections.Generic;

public class ShopUnitJsonParserHelper : JsonParserHelper
{
    public ShopUnitJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }

    public UnitInstance GetInstance()
    {
        // instance exsists?
        if (!this.dataToSearch.Keys.Contains("instance"))
        {
            // With no instance key the result is null, which makes ShopUnitDataParser skip the
            // unit.
            return null;
        }

        UnitInstance instance = new UnitInstance();
        ShopUnitJsonParserHelper suJsonParser = new ShopUnitJsonParserHelper(this.dataToSearch["instance"]);

        instance.Level = suJsonParser.GetDictIntFromJson("level");
        instance.P = suJsonParser.GetDictIntFromJson("p");
        instance.Cost = new List<DictInt_Int>();
        foreach (string costLevel in suJsonParser.dataToSearch["cost"].Keys)
        {
            DictInt_Int tempCost = new DictInt_Int();
            foreach (string currency in suJsonParser.dataToSearch["cost"][costLevel].Keys)
            {
                // Empty prices are skipped, so {"1":{"3":"50","4":""}} yields one dictionary,
                // {3:50}.
                if (!string.IsNullOrEmpty(suJsonParser.dataToSearch["cost"][costLevel][currency].ToString()))
                {
                    tempCost.Add(int.Parse(currency), int.Parse(suJsonParser.dataToSearch["cost"][costLevel][currency].ToString()));
                }
            }

            instance.Cost.Add(tempCost);
        }

        return instance;
    }
}
