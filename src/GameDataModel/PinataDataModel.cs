/*
 * ScriptableObject holding pinata settings written by PinataDataParser: the needed material sid,
 * the cooldown, the quest ID, and one PinataLevelData per level with its capacity, material count,
 * bonus hit count and treasure strings.
 */
using UnityEngine;

namespace GameDataModel
{    
    [System.Serializable]
    public class PinataDataModel : ScriptableObject, IUpdatebleScriptableObject
    {        
        public int needSid;        
        public int coldawnTime;        
        public int questId;        
        public PinataLevelData[] pinataLevels;

        public void UpdateObject() { }
    }

    [System.Serializable]
    public class PinataLevelData
    {
        public int capacity;        
        public int needMaterialCount;        
        public int additionalRewardHitCount;        
        public string additionalTreasure;        
        public string finalTreasure;
    }
}
