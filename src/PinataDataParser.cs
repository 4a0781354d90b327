/*
 * Its constructor writes pinata settings straight into the given PinataDataModel, taking them from
 * the storage entry keyed "350". The cooldown comes from level "1"'s TIME_TO_NEW, the quest from
 * the entry, and the needed sid from the material keys. GetLevelsData then turns every level key
 * into a PinataLevelData.
 */
using UnityEngine;
using LitJson;
using GameDataModel;

public class PinataDataParser
{
    public PinataDataParser(PinataDataModel pinataModel, JsonData jsonData)
    {
        
        // The parameter is rebound to this sub-object, so every read that follows is relative to
        // it.
        jsonData = jsonData[Consts.JSON.STORAGE]["350"];
        pinataModel.coldawnTime = int.Parse(jsonData[Consts.JSON.LEVEL]["1"][Consts.JSON.TIME_TO_NEW].ToString());
        pinataModel.questId = int.Parse(jsonData[Consts.JSON.QUEST].ToString());
        // Each material key overwrites needSid, so the last key enumerated wins; with no keys,
        // needSid keeps its old value.
        foreach (string key in jsonData[Consts.JSON.MATERIAL].Keys)
        {
            pinataModel.needSid = int.Parse(key);
        }
        pinataModel.pinataLevels = GetLevelsData(jsonData);
    }

    PinataLevelData[] GetLevelsData(JsonData jsonData)
    {
        // The array is sized to the number of level keys and filled in their enumeration order
        // through i.
        PinataLevelData[] res = new PinataLevelData[jsonData[Consts.JSON.LEVEL].Keys.Count];
        int i = 0;
        foreach (string key in jsonData[Consts.JSON.LEVEL].Keys)
        {
            var obj = jsonData[Consts.JSON.LEVEL][key];
            var levelData = new PinataLevelData() 
            {
                additionalRewardHitCount = int.Parse(jsonData[Consts.JSON.SLIDES_BEFORE_PRIZE].ToString()),
                additionalTreasure = obj["addTreasure"].ToString(),
                capacity = int.Parse(obj[Consts.JSON.SLIDES_COUNT].ToString()),
                finalTreasure = obj[Consts.JSON.TREASURE].ToString(),
                needMaterialCount = int.Parse(obj[Consts.JSON.LEVEL].ToString())
            };
            res[i] = levelData;
            i++;
        }
        return res;
    }
}
