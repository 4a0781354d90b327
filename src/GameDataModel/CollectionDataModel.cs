/*
 * A ScriptableObject asset that holds parsed collections in a serialized dictionary. It answers
 * count, membership and lookup by ID, and its UpdateObject does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameDataModel
{
    public class CollectionDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        #region Fields
        [SerializeField()]
        private CollectionDataCollection _collectionData;
        #endregion

        #region Methods
        public int GetCount()
        {
            return _collectionData.Count;
        }

        public bool Contains(int collectionID)
        {
            if(_collectionData.ContainsKey(collectionID))
                return true;
            return false;
        }


        /// <summary>
        /// Indexes directly, with no fallback for an absent ID, so callers unsure of an ID should
        /// check Contains first.
        /// </summary>
        public CollectionData GetCollection(int ID)
        {
            if (_collectionData == null) Debug.LogError("Error");
            return _collectionData[ID];
        }

        public ICollection<int> GetCollectionList()
        {
            return _collectionData.Keys;
        }

        public void UpdateObject()
        {
        }
        #endregion


    }
}
