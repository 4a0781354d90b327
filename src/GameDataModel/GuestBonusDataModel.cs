/*
 * Holds guest bonuses in a list rather than a map and looks them up by Order or by Sid. Both
 * lookups scan the whole list without stopping at the first hit. When several entries share a
 * value, the last one in list order is returned, and null is returned when none matches.
 * GuestBonusDataParser produces the list already sorted by Order.
 */
namespace GameDataModel
{
    using System.Collections.Generic;
    using UnityEngine;


    [System.Serializable]
    public class GuestBonusData
    {
        public int Sid;
        public int Order;
        public DictInt_Int Outs;
        public int ActionsCount;
    }

    public class GuestBonusDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public List<GuestBonusData> _guestBonusData;

        public int GetCount()
        {
            return _guestBonusData.Count;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        public List<GuestBonusData> GetAllBonuses()
        {
            return _guestBonusData;
        }

        public GuestBonusData GetGBbyOrder(int order)
        {
            GuestBonusData gb = null;

            if (_guestBonusData == null)
            {
                Debug.LogError("Error");
            }

            foreach (var bonus in _guestBonusData)
            {
                if (bonus.Order == order)
                {
                    gb = bonus;
                }
            }

            return gb;
        }

        public GuestBonusData GetGBbySid(int sid)
        {
            GuestBonusData gb = null;

            if (_guestBonusData == null)
            {
                Debug.LogError("Error");
            }

            foreach (var bonus in _guestBonusData)
            {
                if (bonus.Sid == sid)
                {
                    gb = bonus;
                }
            }

            return gb;
        }

        public void UpdateObject()
        {
        }
    }
}
