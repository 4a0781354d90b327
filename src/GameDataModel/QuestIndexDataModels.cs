/*
 * Unity asset holding the quest index entries, one per controller, looked up by controller ID.
 */
using UnityEngine;
using System.Linq;

namespace GameDataModel {
    public class QuestIndexDataModels : ScriptableObject, IUpdatebleScriptableObject {
        [SerializeField]
        private QuestIndexData[] _questIndexData;

        public int GetCount() { return _questIndexData.Length; }

        /// <summary>
        /// Returns null when no entry has this controller ID, and throws InvalidOperationException
        /// if more than one does.
        /// </summary>
        public QuestIndexData GetControllerData(string controllerID) {
            QuestIndexData data = _questIndexData.SingleOrDefault(index => index.controllerID == controllerID);
            return data;
        }

        public void UpdateObject() {
        }
    }
}
