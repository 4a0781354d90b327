/*
 * A ScriptableObject asset that holds crafting records in an array, searched linearly so the first
 * match wins. Lookups by ID and by output material both log an error on a miss but return
 * differently. TryGetCrafting reports false with null, and GetCrafting passes that null on.
 * GetCraftingByOut returns a new empty CraftingData instead.
 */
using UnityEngine;

namespace GameDataModel
{
    public class CraftingDataModels : ScriptableObject, IUpdatebleScriptableObject
    {
        #region Fields
        [SerializeField()]
        private CraftingData[] _craftingData;
        #endregion

        #region Methods
        public int GetCount()
        {
            return _craftingData.Length;
        }

        public bool Contains(int craftID)
        {
            for (int i = 0; i < _craftingData.Length; i++)
            {
                if (craftID == _craftingData[i].ID)
                    return true;
            }
            return false;
        }

        public bool TryGetCrafting(int craftID, out CraftingData outCraftingData)
        {
            for (int i = 0; i < _craftingData.Length; i++)
            {
                if (craftID == _craftingData[i].ID)
                {
                    outCraftingData = _craftingData[i];
                    return true;
                }
            }
            Debug.LogError("Empty data with " + craftID);
            outCraftingData = null;
            return false;
        }

        public CraftingData GetCrafting(int craftID)
        {
            CraftingData data;
            TryGetCrafting(craftID, out data);
            return data;
        }

        /// <summary>
        /// Matches on Out, not ID, so if several crafts produce the same material, the first in
        /// array order is returned. A miss gives an empty record whose ID and Out are 0, not null.
        /// </summary>
        public CraftingData GetCraftingByOut(int outMaterial)
        {
            for (int i = 0; i < _craftingData.Length; i++)
            {
                if (_craftingData[i].Out == outMaterial)
                    return _craftingData[i];
            }
            Debug.LogError("Empty data with out " + outMaterial);
            return new CraftingData();
        }

        public void UpdateObject()
        {
        }
        #endregion

    }
}
