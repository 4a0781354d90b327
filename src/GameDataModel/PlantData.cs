/*
 * Serializable plant record extending UnitDataObj: level, time, order, visibility, view strings,
 * and int dictionaries for outputs, price and requirements.
 */
using UnityEngine;

namespace GameDataModel
{
    [System.Serializable]
    public class PlantData : UnitDataObj
    {
        public int Level;
        public int LevelTime;
        public int Order;
        public DictInt_Int Outs;
        public string Preview;
        public DictInt_Int Price;
        public DictInt_Int Require;
        public string Speedup;
        public string View;
        public int Visible;        
    }
}
