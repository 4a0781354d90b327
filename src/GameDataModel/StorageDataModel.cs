namespace GameDataModel
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    // Storage Data structure
    [Serializable]
    // SID - ID storage, IID - item index, SP - searchParameters
    // .VSBL - visibility
    public class StorageData
    {
        // Common data
        public int sID;                                         // Common storage SID
        public bool Visible;                                    // Visibility			VSBL: n.n
        public int Order;
        public string Title;                                    // Title
        public string Description;
        public string Type;
        public string Preview;
        public int Level;						                // Player open Level

        // Search data
        public List<SearchParameter> SearchParameters;
    }

    /// <summary>
    /// Runtime lookup of storage item descriptions.
    /// </summary>
    public class StorageDataModel : ScriptableObject , IUpdatebleScriptableObject
    {
        // Main storage data container
        [SerializeField]
        public StorageData[] _storageCommonData;

        // Storage length
        public int GetCount()
        {
            return this._storageCommonData.Length;
        }

        // Check Storage ID exist
        public bool Contains(int sID)
        {
            // Linear scan by sID.
            for (int i = 0; i < this._storageCommonData.Length; i++)
            {
                if (sID == this._storageCommonData[i].sID)
                {
                    return true;
                }
            }
            return false;
        }

        public StorageData GetData(int sid)
        {
            for (int i = 0; i < this._storageCommonData.Length; i++)
            {
                if (sid == this._storageCommonData[i].sID)
                {
                    return this._storageCommonData[i];
                }
            }
            // An unknown sID is logged and yields a blank StorageData, so the getters below return
            // defaults (false, null, 0) instead of throwing.
            Debug.LogError("Empty data with " + sid);
            return new StorageData();
        }

        // Get visibility by sID
        public bool IsVisible(int sid)
        {
            return this.GetData(sid).Visible;
        }

        // Get title by sID
        public string GetTitle(int sid)
        {
            return this.GetData(sid).Title;
        }

        // Get description by sID
        public string GetDescription(int sid)
        {
            return this.GetData(sid).Description;
        }

        // Get preview by sID
        public string GetPreview(int sid)
        {
            return this.GetData(sid).Preview;
        }

        // Get type by sID
        public string GetStorageType(int sid)
        {
            return this.GetData(sid).Type;
        }

        // Get order by sID
        public int GetOrder(int sid)
        {
            return this.GetData(sid).Order;
        }

        public void UpdateObject()
        {
        }
    }
}
