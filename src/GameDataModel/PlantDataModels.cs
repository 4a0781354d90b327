/*
 * ScriptableObject storing PlantData in a serialized dictionary keyed by plant ID. It offers a
 * count, a lookup, a key test and a key list. PlantDataParser produces the collection it stores.
 */
using System.Collections.Generic;
using System.Linq;
using CustomLogger;
using UnityEngine;

namespace GameDataModel
{
    [System.Serializable]
    public class PlantDataCollection : SerializableDictionary<int, PlantData>
    {

    }

    public class PlantDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        [SerializeField]
        private PlantDataCollection _plantData;

        public int GetCount()
        {
            return _plantData.Count;
        }

        public PlantData GetPlant(int plantID)
        {
            // A null collection is only logged; the indexer below still runs.
            if (_plantData == null) { Debug.LogError("Error"); }
            return _plantData[plantID];
        }

        public bool Contains(int plantID)
        {
            if (_plantData.ContainsKey(plantID))
                return true;
            else
                return false;
        }

        public List<int> GetKeys()
        {
            // ToList copies the keys into a new list, so changing the result leaves the dictionary
            // as it is; the order follows the dictionary's enumeration.
            var res = _plantData.Keys.ToList();
            return res;
        }

        public void UpdateObject() {}
    }
}
