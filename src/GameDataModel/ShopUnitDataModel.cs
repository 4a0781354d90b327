/*
 * Holds the shop unit records parsed from JSON as a serialized array and answers lookups by unit
 * ID. ShopUnitData carries the unit's per-level instance data, map count and market ID, while
 * UnitInstance keeps the level, P and per-level cost dictionaries.
 */
using System.Linq;

namespace GameDataModel
{
    using System;
    using UnityEngine;

    // Unit data collection structure
    [Serializable]
    public class ShopUnitData
    {
        public int ID;
        public UnitInstance UnitInstance;   // Instance options

        /// <summary>
        /// Set from the instance level count unless the JSON gives an explicit count.
        /// </summary>
        public int CountOnMap;              // Unit count
        public int marketId;
    }

    [Serializable]
    public class UnitInstance
    {
        public DictInt_Int Level;    // Unit building level
        public DictInt_Int P;        // Unit respect points
        /// <summary>
        /// One dictionary per cost level, mapping currency ID to price.
        /// </summary>
        public System.Collections.Generic.List<DictInt_Int> Cost;     // Unit cost
    }

    public class ShopUnitDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        [SerializeField]
        private ShopUnitData[] _shopUnitData;

        // Collection lenght
        public int GetCount()
        {
            return this._shopUnitData.Length;
        }

        // Check Unit ID exist
        public bool Contains(int ID)
        {
            // Linear scan that stops at the first match.
            foreach (var item in this._shopUnitData)
            {
                if (item.ID == ID)
                {
                    return true;
                }
            }
            return false;
        }

        // Get Unit by ID
        public ShopUnitData GetShopUnit(int ID)
        {
            if (this._shopUnitData == null)
            {
                Debug.LogError("Error");
            }

            // SingleOrDefault returns null when no unit matches and throws if two units share the
            // ID.
            return this._shopUnitData.SingleOrDefault(unit => unit.ID == ID);
        }

        public void UpdateObject()
        {
        }
    }
}
