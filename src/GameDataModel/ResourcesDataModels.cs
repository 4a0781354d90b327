/*
 * Describes a resource record and the Unity asset that stores all of them in an int-keyed
 * collection. ResourceData extends UnitDataObj with values that ResourcesDataParser copies from
 * the JSON. GetResource looks the records up by ID.
 */
using System;
using System.Linq;
using GameDataModel;
using UnityEngine;

namespace GameDataModel {
    [Serializable]
    public class ResourceData : UnitDataObj {
        public int Base;
        public int Capacity;
        public string FTreasure;
        public int JobTime;
        public DictInt_Int Kicks;
        public DictInt_Int Require;
        public int Level;
        public DictInt_Int Outs;
        public string Preview;
        public DictInt_Int Price;
        public string Treasure;
        public string View;
        public int Visible;
    }

    public class ResourceDataModels : ScriptableObject, IUpdatebleScriptableObject {
        public ResourceDataCollection _ResourcesData;

        public int GetCount() {
            return _ResourcesData.Count;
        }

        /// <summary>
        /// Checks the keys first, so an unknown ID returns null instead of reaching the indexer.
        /// </summary>
        public ResourceData GetResource(int ID) {
            if (_ResourcesData == null)
                Debug.LogError("Error");

            if (!_ResourcesData.Keys.Contains(ID))
                return null;

            return _ResourcesData[ID];
        }

        public void UpdateObject() {
        }
    }
}
