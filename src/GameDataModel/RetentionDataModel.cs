/*
 * Unity asset storing retention entries keyed by item ID. GetData indexes the collection directly,
 * without checking the key first as GetResource does.
 */
using GameDataModel;
using UnityEngine;

namespace GameDataModel {
    public class RetentionDataModel : ScriptableObject, IUpdatebleScriptableObject {
        [SerializeField]
        private RetentionDataCollection retentionData;


        public int GetCount() { return retentionData.Count; }

        public RetentionData GetData(int ID) {
            if (retentionData == null)
                Debug.LogError("Error");
            return retentionData[ID];
        }

        public void UpdateObject() {
        }
    }
}
