/*
 * Stores field tile definitions keyed by ID, together with a serialized unit type string.
 * FieldTileModel's lookups test the key first, so an unknown ID gives false or null instead of
 * reaching the indexer.
 */
namespace GameDataModel
{
    using UnityEngine;

    [System.Serializable]
    public class FieldTileData : UnitDataObj
    {
        public int Base;
        public string View;
        public bool Visible;
        public int Level;
        public DictInt_Int Price;
    }

    [System.Serializable]
    public class FieldTileDataCollection : SerializableDictionary<int, FieldTileData> { }

    public class FieldTileModel : ScriptableObject, IUpdatebleScriptableObject
    {
        [SerializeField]
        private FieldTileDataCollection _fieldTileData;
        /// <summary>
        /// Serialized alongside the map and returned as is by GetUnitType.
        /// </summary>
        [SerializeField]
        private string type;

        public int GetCount()
        {
            return _fieldTileData.Count;
        }

        public bool Contains(int ID)
        {
            if (_fieldTileData.ContainsKey(ID))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false both for a hidden tile and for an ID that is not in the map, so this
        /// result alone cannot tell the two apart.
        /// </summary>
        public bool IsVisible(int ID)
        {
            if (_fieldTileData.ContainsKey(ID))
            {
                return _fieldTileData[ID].Visible;
            }

            return false;
        }

        public FieldTileData GetFieldTileData(int ID)
        {
            if (_fieldTileData.ContainsKey(ID))
            {
                return _fieldTileData[ID];
            }

            return null;
        }
        public string GetUnitType()
        {
            return type;
        }
        public void UpdateObject()
        {
        }
    }
}
