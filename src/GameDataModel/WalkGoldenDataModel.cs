/*
 * Holds Walkgolden unit definitions keyed by int ID in a serialized ScriptableObject. The parser
 * fills it only with enabled entries of type Walkgolden, and the methods here count, look up and
 * test IDs.
 */
using System;
using GameDataModel;
using UnityEngine;
using UnityEngine.Serialization;

namespace GameDataModel
{
    [System.Serializable]
    public class WalkGoldenData : UnitDataObj
    {
        public int Base;
        public int Experience;
        public int Level;
        public int Market;
        public string Preview;
        /// <summary>
        /// Read from the JSON "price" object as an int-to-int map.
        /// </summary>
        public DictInt_Int Price;
        public string Shake;
        public int SpeedUp;
        public int Time;
        public string Treasure;
        public string View;
        public int Visible;
        public int Capacity;
        /// <summary>
        /// Read with GetBoolFromJson, while Visible above stays a raw int.
        /// </summary>
        public bool Disappears;
    }

    [System.Serializable]
    public class WalkGoldenDataCollection : SerializableDictionary<int, WalkGoldenData>
    {
    }

    public class WalkGoldenDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public WalkGoldenDataCollection _wgData;

        public int GetCount()
        {
            return _wgData.Count;
        }

        public WalkGoldenData GetWalkGolden(int ID)
        {
            if (_wgData == null)
            {
                Debug.LogError("Error");
            }

            return _wgData[ID];
        }

        public bool Contains(int ID)
        {
            if (_wgData.ContainsKey(ID))
            {
                return true;
            }

            return false;
        }

        public void UpdateObject()
        {
        }
    }
}
