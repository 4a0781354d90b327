/*
 * Stores daily bonuses keyed by day number. EverydayBonusData holds the day, a view name and a
 * bonus map. EverydayBonusDataModel wraps the collection with a count and a lookup by day.
 */
namespace GameDataModel
{
    using UnityEngine;

    [System.Serializable]
    public class EverydayBonusData
    {
        public int Day;
        public string View;
        public DictInt_Int Bonus;
    }

    [System.Serializable]
    public class EverydayBonusDataCollection : SerializableDictionary<int, EverydayBonusData> { }

    public class EverydayBonusDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        [SerializeField]
        private EverydayBonusDataCollection ebData;

        public int GetCount()
        {
            return ebData.Count;
        }

        /// <summary>
        /// The day must be a key in the map; this model offers no membership check.
        /// </summary>
        public EverydayBonusData GetData(int day)
        {
            if (ebData == null)
            {
                Debug.LogError("Error");
            }

            return ebData[day];
        }

        public void UpdateObject()
        {
        }
    }
}
