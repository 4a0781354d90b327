/*
 * LitJson maps an order-list reply onto this model. The reply is shaped as {error, data:{__time,
 * orders:{key: order}}}, and each order carries type, pos, subpos, id, bonus and marketId. The
 * outer GetOrderList forwards to the inner one, which flattens the keyed orders into a list.
 */
using System.Collections.Generic;
using System.Linq;

namespace IAPSystem
{
    public class IapLocalServerRequestModel
    {
        public class DataWithOrdersModel
        {
            public class OrderData
            {
                public string type;
                public string pos;
                public string subpos;
                public string id;
                public int bonus;
                public string marketId;

                public override string ToString()
                {
                    var result = "{id:" + id +
                                 " marketId:" + marketId +
                                 " type:" + type +
                                 " pos:" + pos +
                                 " subpos:" + subpos +
                                 " bonus:" + bonus +
                                 "}";
                    return result;
                }
            }

            public int __time;
            public Dictionary<string, OrderData> orders;

            public override string ToString()
            {
                var result = " data: __time:" + __time;
                foreach (var key in orders.Keys)
                {
                    result += "{" + key + ":" + orders[key] + "}";
                }
                return result;
            }

            public List<OrderData> GetOrderList()
            {
                // Returns null, not an empty list, when the reply had no orders object.
                if (orders == null) return null;
                // Keys are dropped, and the list follows the dictionary's enumeration order.
                var orderList = orders.Keys.Select(key => orders[key]).ToList();
                return orderList;
            }
        }

        public int error;
        public DataWithOrdersModel data;

        public override string ToString()
        {
            // The data object's own ToString supplies the leading space and the order entries.
            return "error:" + error + data;
        }

        public List<DataWithOrdersModel.OrderData> GetOrderList()
        {
           // Precondition: data must be non-null, because it is dereferenced directly.
           return data.GetOrderList();
        }
    }
}
