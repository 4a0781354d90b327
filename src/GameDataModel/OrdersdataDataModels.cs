/*
 * ScriptableObject storing OrderData in a serialized dictionary keyed by order ID, with methods
 * for the count, a lookup and a key check.
 */
using CustomLogger;
using UnityEngine;

namespace GameDataModel
{  
    [System.Serializable]
    public class OrdersDataCollection : SerializableDictionary<int, OrderData>
    {

    }

    public class OrdersDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        [SerializeField]
        private OrdersDataCollection _ordersData;

        public int GetCount()
        {
            return _ordersData.Count;
        }

        public OrderData GetOrder(int orderID)
        {
            // A null collection is only logged; the indexer below still runs.
            if (_ordersData == null) { Debug.LogError("Error"); }
            return _ordersData[orderID];
        }

        /// <summary>
        /// Tests the order-ID keys of _ordersData, whatever the parameter is called.
        /// </summary>
        public bool Contains(int materialID)
        {
            if (_ordersData.ContainsKey(materialID))
                return true;
            else
                return false;
        }

        public void UpdateObject() {}
    }
}
