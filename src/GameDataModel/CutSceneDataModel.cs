/*
 * A ScriptableObject asset that exposes a serialized dictionary of cut scenes by ID, with lookup
 * and membership checks. GetCutScene indexes directly, so check Contains for IDs that may be
 * absent.
 */
using UnityEngine;

namespace GameDataModel
{
    public class CutSceneDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        #region Fields
        public CutScenesDataCollection _cutSceneDatas;
        #endregion

        #region Methods
        public CutScenesData GetCutScene(int ID)
        {
            return _cutSceneDatas[ID];
        }

        public bool Contains(int ID)
        {
            return _cutSceneDatas.ContainsKey(ID) ? true : false;
        }

        public void UpdateObject()
        {
        }
        #endregion
    }
}
