/*
 * Declares the material record built by MaterialsDataParser, a dictionary of them keyed by ID, and
 * an asset over it. Lookups come in three forms: GetMaterial returns null for an unknown ID,
 * TryGetMaterial reports success through its return value, and Contains only tests membership.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameDataModel
{
    /// <summary>
    ///     Materials data structure
    /// </summary>
    [Serializable]
    public class MaterialsData
    {
        public int ID;
        public int Market;
        public int Enabled;
        public int New;
        public int Visible;
        public int Order;
        public String Preview;
        public String Backview;
        public String Title;
        public String Description;
        public DictInt_Int Price;
        public int Level;
        public int Cost;
        public int Experience;
        public int Mtype;
        public int Collection;
        public int IsLog;
        public int Free;
        public String Type;
        public int ConvertOnSetUp;
        /// <summary>
        /// Only filled for Luckybag entries; plain materials leave it null.
        /// </summary>
        public List<DictInt_Int> LuckyBagItems;
        public List<SearchParameter> SearchParameters;
    }

    [Serializable]
    public class MaterialsDataCollection : SerializableDictionary<int, MaterialsData>
    {
    }

    public class MaterialsDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        [SerializeField] private MaterialsDataCollection _materialsData;

        public int GetCount()
        {
            return _materialsData.Count;
        }


        /// <summary>
        /// An unknown ID yields null instead of reaching the indexer.
        /// </summary>
        public MaterialsData GetMaterial(int materialID)
        {
            if (_materialsData == null) Debug.LogError("Error");
            if (_materialsData.ContainsKey(materialID)) return _materialsData[materialID];

            return null;
        }

        /// <summary>
        /// The out parameter is set to null before the lookup, so on a false return it is always
        /// null.
        /// </summary>
        public bool TryGetMaterial(int materialID, out MaterialsData materialsData)
        {
            if (_materialsData == null) Debug.LogError("Error");
            materialsData = null;
            if (_materialsData.ContainsKey(materialID))
            {
                materialsData = _materialsData[materialID];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same membership test TryGetMaterial uses, without fetching the record.
        /// </summary>
        public bool Contains(int materialID)
        {
            if (_materialsData.ContainsKey(materialID))
                return true;
            return false;
        }
        public void UpdateObject()
        {
        }
    }
}
