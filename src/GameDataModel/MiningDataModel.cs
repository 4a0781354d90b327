/*
 * Declares the mining record, which extends UnitDataObj with an output material and count,
 * development data, time, capacity and a treasure name, plus a dictionary of those records keyed
 * by ID. MiningDataModel, declared outside the namespace, exposes count, lookup and membership
 * over that dictionary.
 */
using System;
using System.Linq;
using UnityEngine;
namespace GameDataModel
{
    /// <summary>
    /// Mining data structure
    /// </summary>
    [Serializable]
    public class MiningData : UnitDataObj
    {
        public int Sid = 0;

        public DictInt_Int OutMaterialAndCount;
        public DevelData Devel;
        public int Time = 0;
        public int MaxCapacity = 0;
        public string Treasure;

        /// <summary>
        /// Reports only the first key and first value of OutMaterialAndCount; Enumerable.First
        /// throws when that dictionary is empty.
        /// </summary>
        public override string ToString()
        {
            return $"Sid: {Sid}; Out material sid {OutMaterialAndCount.Keys.First()} with count {OutMaterialAndCount.Values.First()}\n" +
                $"Has devel {Devel != null}\n" +
                $"Time: {Time};Max capacity={MaxCapacity}; Treasure name is {this.Treasure}";
        }
    }
    [Serializable]
    public class MiningDataCollection : SerializableDictionary<int, MiningData>
    {
    }
}


/// <summary>
/// Declared outside GameDataModel, so it names that namespace's types in full.
/// </summary>
public class MiningDataModel : ScriptableObject, GameDataModel.IUpdatebleScriptableObject
{
    [SerializeField]
    GameDataModel.MiningDataCollection _miningData;
    public int GetCount()
    {
        return _miningData.Count;
    }

    public GameDataModel.MiningData GetMining(int miningID)
    {
        if (_miningData == null)
        {
            Debug.LogError("Error");
        }
        return _miningData[miningID];
    }

    public bool Contains(int singledecorID)
    {
        if (_miningData.ContainsKey(singledecorID))
            return true;

        return false;
    }
    public void UpdateObject() { }
}
