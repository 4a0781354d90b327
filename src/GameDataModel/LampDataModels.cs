/*
 * Declares a serializable lamp record, a dictionary of them keyed by ID, and an asset exposing
 * count and lookup over it; LampDataParser builds the same collection type, and UpdateObject does
 * nothing.
 */
using System;
using UnityEngine;

namespace GameDataModel
{
    [Serializable]
    public class LampData
    {
        public int ID;
        public String Description;
        public String Preview;
        public String Title;
        public String Treasure;
        public String View;
        public int Visible;
        /// <summary>
        /// The parser fills this from the needForClick JSON field, not from a field named require.
        /// </summary>
        public DictInt_Int Require;
    }

    [Serializable]
    public class LampDataCollection : SerializableDictionary<int, LampData>
    {
    }

    public class LampDataModels : ScriptableObject, IUpdatebleScriptableObject
    {
        public LampDataCollection _LampData;

        public int GetCount()
        {
            return _LampData.Count;
        }

        public LampData GetLamp(int ID)
        {
            if (_LampData == null) Debug.LogError("Error");
            return _LampData[ID];
        }
        public void UpdateObject()
        {
        }
    }
}
