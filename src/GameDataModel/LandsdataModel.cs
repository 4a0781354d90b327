/*
 * Declares a serializable land record, a dictionary of them keyed by ID, and an asset exposing
 * count and lookup; LandsDataParser builds the same collection type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameDataModel
{
    [Serializable]
    public class LandsData
    {
        public int ID;
        public List<int> Cookie;
        public String Description;
        public String Preview;
        public List<int> Techno;
        public String Title;
        public String Treasure;
        public String View;
        public int Visible;
        public int Ttechno;
        /// <summary>
        /// Built by LandsJsonParserHelper.GetShop: each shop key maps to the item IDs whose flag
        /// was 1, each stored with value 1.
        /// </summary>
        public DictInt_DictIntInt Shop;
    }

    [Serializable]
    public class LandsDataCollection : SerializableDictionary<int, LandsData>
    {
    }

    public class LandsDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public LandsDataCollection _lData;

        public int GetCount()
        {
            return _lData.Count;
        }

        public LandsData GetLand(int ID)
        {
            if (_lData == null) Debug.LogError("Error");
            // An ID missing from the collection returns null here rather than reaching the
            // indexer, so callers must check for null.
            if (_lData.ContainsKey(ID)) return _lData[ID];
            return null;
        }

        public void UpdateObject()
        {
        }
    }
}
