/*
 * Builds a MiningDataCollection keyed by int sid from a JSON object of entries. An entry is kept
 * only when its enabled field reads "1" and its type is "Mining". For each kept entry a
 * MiningJsonParserHelper bound to it reads the devel data, capacity, output dictionary, time and
 * treasure. Null comes back when the root fails validation.
 */
using UnityEngine;
using LitJson;
using GameDataModel;


public class MiningDataParser : MonoBehaviour
{
    private readonly JsonData _miningJsonData;
    public MiningDataParser(JsonData jsonData)
    {
        _miningJsonData = jsonData;
    }

    public MiningDataCollection GetMinigData()
    {
        MiningDataCollection mining = new MiningDataCollection();
        MiningJsonParserHelper helper = new MiningJsonParserHelper(_miningJsonData);
        if (!helper.isDataValid(_miningJsonData))
        {
            return null;
        }

        foreach (string key in _miningJsonData.Keys)
        {
            var obj = _miningJsonData[key];
            helper = new MiningJsonParserHelper(obj);
            var enabled = obj["enabled"].ToString() == "1";
            var type = obj["type"].ToString();

            if (enabled && (type == "Mining" || type == "Mining"))
            {
                var miningData = new MiningData();
                // The key has to be numeric; int.Parse throws on anything else, and the same value
                // becomes the dictionary key below.
                miningData.Sid = int.Parse(key);
                miningData.Devel = helper.GetDevelFromJson();
                miningData.MaxCapacity = helper.GetIntFromJson(Consts.JSON.MAX_CAPACITY);
                // Capacity is kept at least 1: a stored 0 or -3 becomes 1, while 5 stays 5.
                miningData.MaxCapacity = miningData.MaxCapacity > 0 ? miningData.MaxCapacity : 1;
                miningData.OutMaterialAndCount = helper.GetDictIntFromJson(Consts.JSON.OUT);
                miningData.Time = helper.GetIntFromJson(Consts.JSON.TIME);
                miningData.Treasure = helper.GetStringFromJson(Consts.JSON.TREASURE);

                mining.Add(int.Parse(key), miningData);
            }
        }
        return mining;
    }
}

/// <summary>
/// Helper that only binds the JSON node that JsonParserHelper's readers search.
/// </summary>
public class MiningJsonParserHelper : JsonParserHelper
{
    public MiningJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
