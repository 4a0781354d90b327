/*
 * Maps each ID to its GameDataType so other code can tell which category an ID belongs to.
 * GetSIDType returns GameDataType.Nothing in two cases. When the map is missing it logs an error,
 * and when the ID is absent it logs only a plain message.
 */
using CustomLogger;
using UnityEngine;

[System.Serializable]
public class IndexerDataCollection : SerializableDictionary<int, GameDataType>
{
}

namespace GameDataModel
{
    public class IndexerDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public IndexerDataCollection _IndexerData;

        public int GetCount()
        {
            return _IndexerData.Count;
        }

        public GameDataType GetSIDType(int ID)
        {
            if (_IndexerData == null)
            {
                DebugLogger.Error(this, "Error");
                return GameDataType.Nothing;
            }

            if (_IndexerData.Keys.Contains(ID))
            {
                return _IndexerData[ID];
            }

            DebugLogger.Log(this, "Key not found: " + ID);
            return GameDataType.Nothing;
        }

        public void UpdateObject()
        {
        }
    }
}
