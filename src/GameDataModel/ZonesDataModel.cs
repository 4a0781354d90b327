/*
 * Holds zone definitions keyed by Sid, which the parser takes from the JSON key. Zones are found
 * either by that key or by scanning for an Order value.
 */
using GameDataModel;
using UnityEngine;

namespace GameDataModel
{
    [System.Serializable]
    public class ZoneData
    {
        public int Sid;
        public bool Visible;
        public int Order;
        public string View;
        public string Title;
        public string Description;
        public int land;
        public DictInt_Int Price;
        public DictInt_Int require;
        public int eventRequire;
    }

    [System.Serializable]
    public class ZonesDataCollection : SerializableDictionary<int, ZoneData>
    {
    }

    public class ZonesDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        /// <summary>
        /// Marked both SerializeField and public; either one alone would make Unity serialize it.
        /// </summary>
        [SerializeField] public ZonesDataCollection _zonesData;

        public int GetCount()
        {
            return _zonesData.Count;
        }

        public bool Contains(int zoneID)
        {
            if (_zonesData.ContainsKey(zoneID))
            {
                return true;
            }

            return false;
        }

        public ZoneData GetZone(int Sid)
        {
            if (_zonesData == null)
            {
                Debug.LogError("Error");
            }

            return _zonesData[Sid];
        }

        public ZoneData GetZoneById(int id)
        {
            if (_zonesData == null)
            {
                Debug.LogError("Error");
            }

            // Returns the first zone in enumeration order whose Order equals id, or null when none
            // matches. For example, a zone stored under Sid 5 with Order 2 is returned by both
            // GetZone(5) and GetZoneById(2).
            foreach (var island in _zonesData)
            {
                if (island.Value.Order == id)
                {
                    return island.Value;
                }
            }

            return null;
        }

        public void UpdateObject()
        {
        }
    }
}
