using System;
using System.Collections.Generic;

namespace GameDataModel
{
    /// <summary>
    /// One recipe as built by CraftingDataParser. Price maps a boost value from "m" to its paired
    /// value from "c".
    /// </summary>
    [Serializable]
    public class CraftingData
    {
        #region Fields
        public int ID;
        public List<int> Building;
        public int Count;
        public int Order;
        public DictInt_Int Items;
        public int Out;
        public int Time;
        public string Title;
        public string Treasure;
        public int Level;
        public DictInt_Int Price;
        #endregion
    }
}
