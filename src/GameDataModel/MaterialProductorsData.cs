/*
 * Declares a record linking a material ID to a list of producer IDs, a dictionary of them keyed by
 * ID, and an asset exposing count, lookup and membership. MaterialProductorDataParser returns this
 * collection type, currently empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace GameDataModel
{
    [Serializable]
    public class MaterialProductorsData
    {
        public int ID;
        public List<int> Productors;
    }


    [Serializable]
    public class MaterialProductorsDataCollection : SerializableDictionary<int, MaterialProductorsData>
    {
    }

    public class MaterialProductorsDataModels : ScriptableObject, IUpdatebleScriptableObject
    {
        /// <summary>
        /// This field has the SerializeField attribute, so Unity saves it with the asset.
        /// </summary>
        [SerializeField]
        private MaterialProductorsDataCollection _materialData;
        public int testSid;


        public int GetCount()
        {
            return _materialData.Count;
        }

        public MaterialProductorsData GetMaterialProductors(int ID)
        {
            if (_materialData == null) Debug.LogError("Error");
            // Looks up by the indexer directly; call Contains first when the ID may be absent.
            return _materialData[ID];
        }

        /// <summary>
        /// Membership test on the same dictionary, suitable as a guard before
        /// GetMaterialProductors.
        /// </summary>
        public bool Contains(int materialID)
        {
            if (_materialData.ContainsKey(materialID))
                return true;

            return false;
        }
        public void UpdateObject()
        {
        }
    }
}
