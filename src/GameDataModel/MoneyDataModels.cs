/*
 * ScriptableObject holding MoneyData in a serialized dictionary keyed by string, with a count and
 * a lookup by that key.
 */
using UnityEngine;

namespace GameDataModel
{
    [System.Serializable]
    public class MoneyDataCollection : SerializableDictionary<string, MoneyData>
    {

    }

    public class MoneyDataModels : ScriptableObject, IUpdatebleScriptableObject
    {
        [SerializeField]
        private MoneyDataCollection _moneyData;

        public int GetCount()
        {
            return _moneyData.Count;
        }

        public MoneyData GetMoney(string socialPlatformname)
        {
            // A null collection is only logged here; execution still goes on to the indexer below.
            if (_moneyData == null) { Debug.LogError("Error"); }
            return _moneyData[socialPlatformname];
        }

        public void UpdateObject() {}
    }
}
