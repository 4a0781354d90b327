/*
 * Stores parsed update entries keyed by string ID, along with the current update ID and time for
 * each platform. The two GetCurrentUpdate methods pick the Android or iOS field by platform name
 * and return the DM fields for any other name. The remaining methods count, look up or test IDs in
 * the serialized collection.
 */
using System.Collections.Generic;
using GameDataModel;
using UnityEngine;


namespace GameDataModel
{
    [System.Serializable]
    public class UpdateData
    {
        public string ID;
        public string Description;
        public DictInt_Int Items;
        /// <summary>
        /// Order and Quest are filled from the JSON "order" and "quests" fields.
        /// </summary>
        public int Order;
        public string Parent;
        public string Pos;
        public string Preview;
        public int Quest;
        /// <summary>
        /// Platform names taken from the keys of the entry's social object; empty when the JSON has
        /// none.
        /// </summary>
        public List<string> Social;
        public string Title;
    }

    [System.Serializable]
    public class UpdateDataCollection : SerializableDictionary<string, UpdateData>
    {
    }


    public class UpdateDataModels : ScriptableObject, IUpdatebleScriptableObject
    {
        [SerializeField] private UpdateDataCollection _updateData;

        public string currentUpdateDM;
        public int timeUpdateDM;

        public string currentUpdateAndroid;
        public int timeUpdateAndroid;

        public string currentUpdateIOS;
        public int timeUpdateIOS;

        public int GetCount()
        {
            return _updateData.Count;
        }

        public string GetCurrentUpdateId(string social)
        {
            string updateId = currentUpdateDM;

            // Matching is exact and case-sensitive, so "ios" or null falls through to the DM
            // value. For example, GetCurrentUpdateId("WebGL") returns currentUpdateDM.
            switch (social)
            {
                case "Android":
                    updateId = currentUpdateAndroid;
                    break;
                case "iOS":
                    updateId = currentUpdateIOS;
                    break;
            }

            return updateId;
        }

        public int GetCurrentUpdateTime(string social)
        {
            int updateTime = timeUpdateDM;

            switch (social)
            {
                case "Android":
                    updateTime = timeUpdateAndroid;
                    break;
                case "iOS":
                    updateTime = timeUpdateIOS;
                    break;
            }

            return updateTime;
        }

        public UpdateData GetUpdateData(string updateID)
        {
            if (_updateData == null)
            {
                Debug.LogError("Error");
            }

            // Call Contains first for an ID that may be missing, since the collection is indexed
            // directly.
            return _updateData[updateID];
        }

        public bool Contains(string updateID)
        {
            if (_updateData.ContainsKey(updateID))
            {
                return true;
            }

            return false;
        }

        public bool IsUpdateEnable(string updateID)
        {
            if (_updateData.ContainsKey(updateID))
            {
                _updateData[updateID].Social.Contains("Android");
                return true;
            }

            return false;
        }

        public void UpdateObject()
        {
        }
    }
}
