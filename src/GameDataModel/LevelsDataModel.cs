/*
 * Declares a serializable per-level record, a dictionary of them keyed by level number, and an
 * asset exposing count and lookup; LevelsDataParser builds the same collection type.
 */
using System;
using UnityEngine;

namespace GameDataModel
{
    [Serializable]
    public class LevelsData
    {
        /// <summary>
        /// The parser takes this from the JSON object's key, not from a field inside the entry.
        /// </summary>
        public int Level;
        public int Experience;
        public DictInt_Int Bonus;
        public int EnergyLimit;
        public int Jam;
    }

    [Serializable]
    public class LevelsDataCollection : SerializableDictionary<int, LevelsData>
    {
    }

    public class LevelsDataModels : ScriptableObject, IUpdatebleScriptableObject
    {
        public LevelsDataCollection _levelsData;

        public int GetCount()
        {
            return _levelsData.Count;
        }

        public LevelsData GetLevel(int ID)
        {
            if (_levelsData == null) Debug.LogError("Error");

            return _levelsData[ID];
        }

        public void UpdateObject()
        {
        }
    }
}
