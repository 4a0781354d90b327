/*
 * Describes huts. Each HutData has a type, a material-to-time map, a list of bears with their
 * action slots, and devel data. HutDataModel stores huts by ID. Unlike the other models, GetHut
 * logs an error and returns null when the map is missing or the ID is absent.
 */
using System.Collections.Generic;
using UnityEngine;
using CustomLogger;

namespace GameDataModel
{
    [System.Serializable]
    public class HutData : UnitDataObj
    {
        public string Type;
        public DictInt_Int MiningMaterialAndTime;
        public List<BearData> Bears;
        public DevelData Devel;
    }

    [System.Serializable]
    public class BearData
    {
        public int Sid;
        public bool IsDonate;
        public int LifeTime;
        public int RequiredLevel;
        public int UnlockPrice;
        public List<BearActionSlotData> ActionSlots;
    }

    [System.Serializable]
    public class BearActionSlotData
    {
        public int Capacity;
        public int RequiredLevel;
        public int UnlockPrice;
    }

    [System.Serializable]
    public class HutDataCollection : SerializableDictionary<int, HutData> { }

    public class HutDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public HutDataCollection HutData;

        public int GetCount()
        {
            return this.HutData.Count;
        }

        public HutData GetHut(int ID)
        {
            return this.HaveErrors(ID) ? null : this.HutData[ID];
        }

        /// <summary>
        /// The null check runs first, so the key lookup never runs on a missing map. The method
        /// returns true on either failure; for example, an absent SID 5 logs that SID and returns
        /// true.
        /// </summary>
        private bool HaveErrors(int SID)
        {
            if (this.HutData == null)
            {
                DebugLogger.Error(this, "Hut data is null!");
                return true;
            }
            
            if (this.HutData.Keys.Contains(SID))
            {
                return false;
            }

            DebugLogger.Error(this, "Current SID not found in HutData keys! " + SID);
            return true;
        }

        public void UpdateObject()
        {
        }
    }
}
