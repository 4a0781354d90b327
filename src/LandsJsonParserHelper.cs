/*
 * Adds shop parsing to the shared JsonParserHelper for land entries.
 */
using LitJson;

public class LandsJsonParserHelper : JsonParserHelper
{
    public LandsJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }

    /// <summary>
    /// For each shop key, keeps the item keys whose value reads "1", skipping the key "s";
    /// {"2":{"10":1,"11":0,"s":1}} becomes {2:{10:1}}.
    /// </summary>
    public DictInt_DictIntInt GetShop()
    {
        var shop = new DictInt_DictIntInt();
        foreach (string shopKey in dataToSearch["shop"].Keys)
        {
            var items = new DictInt_Int();
            foreach (string itemKey in dataToSearch["shop"][shopKey].Keys)
                if (dataToSearch["shop"][shopKey][itemKey].ToString() == "1" && itemKey != "s")
                    items.Add(int.Parse(itemKey), 1);

            shop.Add(int.Parse(shopKey), items);
        }

        return shop;
    }
}
