/*
 * Builds WatchAddData from a JSON object keyed by numeric IDs, keeping entries of type
 * Advertising. Every key under reward.items becomes one Pool, and each element of that item's
 * array becomes one PoolMaterial.
 */
using GameDataModel;
using LitJson;

public class WatchAddDataParser
{
    private JsonData watchAddData;

    public WatchAddDataParser(JsonData jsonData)
    {
        watchAddData = jsonData;
    }

    public WatchAddDataCollection GetWatchAddData()
    {
        WatchAddDataCollection wATHD = new WatchAddDataCollection();
        WatchAddDataParserHelper helper = new WatchAddDataParserHelper(watchAddData);
        if (!helper.isDataValid(watchAddData))
        {
            return null;
        }

        foreach (string key in watchAddData.Keys)
        {
            var unitData = watchAddData[key];
            // Only the type is checked here; there is no enabled filter as in the other parsers.
            if (!unitData["type"].ToString().Equals("Advertising")) continue;

            WatchAddData wD = new WatchAddData();
            wD.ID = int.Parse(key);

            foreach (string t in unitData["reward"]["items"].Keys)
            {
                wD.currentPools.Add(GetPoolList(unitData["reward"]["items"][t]));
            }

            wATHD.Add(int.Parse(key), wD);
        }

        return wATHD;
    }

    private Pool GetPoolList(JsonData jsonData)
    {
        Pool pooler = new Pool();
        // Count is the array length, so an empty array gives a Pool with no materials.
        for (int i = 0; i < jsonData.Count; i++)
        {
            // Example: {"material": 5, "max": 3, "count": {"from": 1, "to": 2}, "percent": 50}
            // becomes SID 5, MaxDropPerDayAmount 3, MaxOnceDrop 2, MinOnceDrop 1,
            // PercentDropChance 50.
            pooler.poolMaterials.Add( new PoolMaterial
            (
             int.Parse(  jsonData[i]["material"].ToString() ),
             int.Parse(  jsonData[i]["max"].ToString() ),
             int.Parse(  jsonData[i]["count"]["to"].ToString() ),
             int.Parse(  jsonData[i]["count"]["from"].ToString() ),
             int.Parse(  jsonData[i]["percent"].ToString() )
             ));
         }

        return pooler;
    }
}

public class WatchAddDataParserHelper : JsonParserHelper
{
    public WatchAddDataParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
