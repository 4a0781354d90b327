/*
 * Holds tribute entries keyed by int ID in a serialized ScriptableObject and answers count, lookup
 * and membership queries over them.
 */
using System;
using LitJson;
using UnityEngine;

namespace GameDataModel
{
    [Serializable]
    public class TributeData : UnitDataObj
    {
        public string Treasure;
        public DevelData Devel;
        public int SpeedUpCurrency;
        public int SpeedUpPrice;
        public int CraftingRewardTime;
    }

    [Serializable]
    public class TributeDataCollection : SerializableDictionary<int, TributeData>
    {
    }

    public class TributeDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        /// <summary>
        /// Public so Unity serializes it; every query below reads it directly.
        /// </summary>
        public TributeDataCollection _tributeData;

        public int GetCount()
        {
            return _tributeData.Count;
        }

        /// <summary>
        /// Call Contains first when an ID may be absent, since this indexes the collection
        /// directly.
        /// </summary>
        public TributeData GetTribute(int ID)
        {
            if (_tributeData == null)
            {
                Debug.LogError("Error");
            }

            return _tributeData[ID];
        }

        public bool Contains(int ID)
        {
            if (_tributeData.ContainsKey(ID))
            {
                return true;
            }

            return false;
        }

        public void UpdateObject()
        {
        }
    }
}
