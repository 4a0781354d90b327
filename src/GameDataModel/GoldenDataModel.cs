/*
 * Holds golden unit definitions keyed by ID. GoldenData carries the fields that GoldenDataParser
 * fills, including FinalTreasure and Disappears. GoldenDataModel wraps the serializable map with
 * count, lookup and membership.
 */
namespace GameDataModel
{
    using UnityEngine;

    [System.Serializable]
    public class GoldenData : UnitDataObj
    {
        public int Base;
        public int Experience;
        public int Level;
        public int Market;
        public string Preview;
        public DictInt_Int Price;
        public string Shake;
        public int SpeedUp;
        public int Time;
        public string Treasure;
        public string View;
        public int Visible;
        public int Capacity;

        /// <summary>
        /// Filled from the JSON key "atreasure".
        /// </summary>
        public string FinalTreasure;
        /// <summary>
        /// True only when the JSON value is 1, as decided by the golden helper's override.
        /// </summary>
        public bool Disappears;
    }

    [System.Serializable]
    public class GoldenDataCollection : SerializableDictionary<int, GoldenData> { }

    public class GoldenDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public GoldenDataCollection _goldenData;

        public int GetCount()
        {
            return _goldenData.Count;
        }

        /// <summary>
        /// There is no key check here; an absent ID is left to the collection's indexer.
        /// </summary>
        public GoldenData GetGolden(int ID)
        {
            if (_goldenData == null)
            {
                Debug.LogError("Error");
            }

            return _goldenData[ID];
        }

        public bool Contains(int ID)
        {
            if (_goldenData.ContainsKey(ID))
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
