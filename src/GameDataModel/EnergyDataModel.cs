/*
 * Holds energy definitions keyed by ID. EnergyData mirrors the fields that EnergyDataParser fills,
 * and EnergyDataCollection is the serializable ID map. EnergyDataModel keeps that map in a private
 * serialized field and exposes count, lookup by ID, the whole map and membership.
 */
namespace GameDataModel
{
    using UnityEngine;

    [System.Serializable]
    public class EnergyData
    {
        public int ID;
        public int Market;
        public int Enabled;
        public int New;
        public bool Visible;
        public int Order;
        public string View;
        public string Preview;
        public string Backview;
        public string Title;
        public string Description;
        public DictInt_Int Price;
        public int Count;
        public int OutSid;
        public string Type;
        public int Level;
    }

    [System.Serializable]
    public class EnergyDataCollection : SerializableDictionary<int, EnergyData> { }

    public class EnergyDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        /// <summary>
        /// Private but serialized, so Unity saves it with the asset while code reaches it only
        /// through the methods below.
        /// </summary>
        [SerializeField]
        private EnergyDataCollection _energyData;

        public int GetCount()
        {
            return _energyData.Count;
        }

        public EnergyData GetEnergyData(int materialID)
        {
            if (_energyData == null)
            {
                Debug.LogError("Error");
            }

            return _energyData[materialID];
        }

        /// <summary>
        /// Returns the stored map object itself, so changes a caller makes affect this asset's
        /// data.
        /// </summary>
        public EnergyDataCollection GetAllEnergyData()
        {
            return _energyData;
        }

        public bool Contains(int materialID)
        {
            if (_energyData.ContainsKey(materialID))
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
