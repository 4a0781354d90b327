/*
 * Holds food plant definitions keyed by ID. FoodPlantData records carry input, output and price
 * maps, and FoodPlantDataCollection stores them. FoodPlantDataModel is a ScriptableObject that
 * exposes count, membership and lookup.
 */
namespace GameDataModel
{
    using UnityEngine;

    [System.Serializable]
    public class FoodPlantData : UnitDataObj
    {
        public int Base;
        public int Capacity;
        public DictInt_Int In;
        public int Level;
        public DictInt_Int Out;
        public DictInt_Int Price;
        public int Skip;
        public int SpeedUp;
        public int Time;
        public string Treasure;
        public string View;
        public int Visible;
    }

    [System.Serializable]
    public class FoodPlantDataCollection : SerializableDictionary<int, FoodPlantData> { }

    public class FoodPlantDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        /// <summary>
        /// Public, so Unity serializes it and other code may also replace it directly.
        /// </summary>
        public FoodPlantDataCollection _foodData;

        public int GetCount()
        {
            return _foodData.Count;
        }

        public bool Contains(int ID)
        {
            if (_foodData.ContainsKey(ID))
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Unlike Contains, this does not check the key, so test with Contains before passing an ID
        /// that may be absent.
        /// </summary>
        public FoodPlantData GetFoodPlant(int ID)
        {
            if (_foodData == null)
            {
                Debug.LogError("Error");
            }
    
            return _foodData[ID];
        }

        public void UpdateObject()
        {
        }
    }
}
