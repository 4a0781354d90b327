/*
 * Describes advertising rewards. Each WatchAddData holds one Pool per reward item, and each Pool
 * lists the materials that can drop, with their limits and drop chance. The model keeps them by
 * int ID in a serialized ScriptableObject.
 */
using System.Collections.Generic;
using GameDataModel;
using UnityEngine;

namespace GameDataModel
{
    [System.Serializable]
    public class Pool
    {
        public List<PoolMaterial> poolMaterials = new List<PoolMaterial>();
    }

    [System.Serializable]
    public class PoolMaterial
    {
        public int SID;
        public int MaxDropPerDayAmount;
        public int MaxOnceDrop;
        public int MinOnceDrop;
        public int PercentDropChance;

        /// <summary>
        /// The parser passes "max" as MaxDropPerDayAmount, count.to as MaxOnceDrop and count.from
        /// as MinOnceDrop, so argument order matters.
        /// </summary>
        public PoolMaterial(int SID = 0, int MaxDropPerDayAmount = 0, int MaxOnceDrop = 0, int MinOnceDrop = 0, int PercentDropChance = 0)
        {
            this.SID = SID;
            this.MaxDropPerDayAmount = MaxDropPerDayAmount;
            this.MaxOnceDrop = MaxOnceDrop;
            this.MinOnceDrop = MinOnceDrop;
            this.PercentDropChance = PercentDropChance;
        }
    }

    [System.Serializable]
    public class WatchAddData
    {
        public int ID;
        public List<Pool> currentPools = new List<Pool>();
    }

    [System.Serializable]
    public class WatchAddDataCollection : SerializableDictionary<int, WatchAddData>
    {
    }

    public class WatchAddDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public WatchAddDataCollection _watchAddDatas;

        public WatchAddData GetData(int ID)
        {
            // Indexes directly; check Contains when the ID may be absent.
            return _watchAddDatas[ID];
        }

        public bool Contains(int ID)
        {
            return _watchAddDatas.ContainsKey(ID) ? true : false;
        }

        public void UpdateObject()
        {
        }
    }
}
