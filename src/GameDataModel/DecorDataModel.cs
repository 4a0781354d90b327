/*
 * Holds parsed decor definitions. DecorData is the record for one ID, and DecorDataCollection is
 * the serializable ID map that DecorDataParser fills. DecorDataModels is a ScriptableObject that
 * exposes count, lookup and membership over that map.
 */
namespace GameDataModel
{
    using UnityEngine;

    [System.Serializable]
    public class DecorData : UnitDataObj
    {
        public int Base;
        public int DType;
        public int Experience;
        public int Free;
        public int Level;
        public string Preview;
        public DictInt_Int Price;
        public int Skip;
        public string Treasure;
        public string View;
        public int Visible;
    }

    [System.Serializable]
    public class DecorDataCollection : SerializableDictionary<int, DecorData> { }

    public class DecorDataModels : ScriptableObject, IUpdatebleScriptableObject
    {
        public DecorDataCollection _DecorData;

        public int GetCount()
        {
            return _DecorData.Count;
        }

        /// <summary>
        /// There is no key check here; callers can test an ID with Contains first.
        /// </summary>
        public DecorData GetDecor(int ID)
        {
            if (_DecorData == null)
            {
                Debug.LogError("Error");
            }

            return _DecorData[ID];
        }

        public bool Contains(int ID)
        {
            if (_DecorData.ContainsKey(ID))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The body is empty, so calling it through the interface does nothing for this model.
        /// </summary>
        public void UpdateObject()
        {
        }
    }
}
