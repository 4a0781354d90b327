
/// <summary>
/// Stores decor entries of type Singledecor in a serializable dictionary keyed by integer ID, and
/// offers count, lookup and key checks over it. SingledecorData adds development data and a level
/// to the shared UnitDataObj fields, and SingledecorDataParser fills in the ID and Devel.
/// </summary>
[System.Serializable]
public class SingledecorDataCollection : SerializableDictionary<int, GameDataModel.SingledecorData> { }

namespace GameDataModel
{
    using System;
    using UnityEngine;

    // Unit data collection structure
    [Serializable]
    public class SingledecorData : UnitDataObj
    {
        public DevelData Devel;
        public int Level;
    }
    public class SingledecorDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        [SerializeField]
        private SingledecorDataCollection _singledecorData;

        // Collection lenght
        public int GetCount()
        {
            return _singledecorData.Count;
        }
        public SingledecorData GetSingledecor(int singledecorID)
        {
            if (_singledecorData == null)
            {
                Debug.LogError("Error");
            }
            return _singledecorData[singledecorID];
        }
        // Check Unit ID exist
        public bool Contains(int singledecorID)
        {
            // Key lookup in the dictionary, with no scan.
            if (_singledecorData.ContainsKey(singledecorID))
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
