/*
 * Builds the key-value request dictionaries that NetworkBridge sends. Each one has ctr set to
 * orders, an act naming the operation, and uID set to the device identifier. Buy and consume
 * requests also carry a data value: a JSON payload passed through WebRequestPost.EncodeBaseString.
 */
using System.Collections.Generic;
using IAPSystem;
using Newtonsoft.Json;
using UnityEngine;

namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    public static class NetworkBridgeHelper
    {
        private static string GetDeveloperPayload(IapItem iapItem)
        {
            // The order's statistics are serialized to JSON and travel as the developer payload.
            // RewardController.GetConsumeDataList later parses that payload back into OrderData.
            var orderData = new OrderData(iapItem);
            var developerPayload = JsonConvert.SerializeObject(orderData);
            return developerPayload;
        }

        /// <summary>
        /// Создание стрктуры данных для отправки данных о покупке на стороннии сервер.
        /// </summary>
        public static Dictionary<string, string> GetLocalServeyBuyRequestDic(IapOrderItem orderItem, IapItem iapItem)
        {
            var data = new RequestPurchaseData();
            var purchaseData = new PurchaseData
            {
                DeveloperPayload = GetDeveloperPayload(iapItem),
                OrderId = orderItem.OrderId,
                ProductId = orderItem.ProductId,
                PurchaseToken = orderItem.PurchaseToken
            };
            data.PurchaseData = purchaseData;
            // Produces
            // {"PurchaseData":{"ProductId":…,"PurchaseToken":…,"DeveloperPayload":…,"OrderId":…}},
            // with the public fields in declaration order.
            var dataStr = JsonConvert.SerializeObject(data);
			var dataStrBase64 = WebRequestPost.EncodeBaseString(dataStr);
			var requestDic = new Dictionary<string, string>
			{
				{"ctr", "orders"},
				{"act", "checkorder"},
				{"uID", SystemInfo.deviceUniqueIdentifier},
				{"data", dataStrBase64}
			};
			return requestDic;
        }

        /// <summary>
        /// Создание стрктуры данных для запросов всех покупок с сервера
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetAllOrders()
        {
			// Carries no data payload; only ctr, act and uID describe this query.
			var requestDic = new Dictionary<string, string>
			{
				{"ctr", "orders"},
				{"act", "getorders"},
				{"uID", SystemInfo.deviceUniqueIdentifier}
			};
			return requestDic;
        }

        public static Dictionary<string, string> ConsumeOrders(IEnumerable<ConsumeData> orderDataList)
        {
            var requestData = new ConsumeDataRequestData(orderDataList);
            // Produces {"ConsumeData":[{"OrderId":…,"StatisticsData":{…}}, …]}, with one element
            // per input entry. An empty input gives an empty array.
            var data = JsonConvert.SerializeObject(requestData);
            // The JSON is logged before encoding, so the log shows readable text.
            CustomLogger.DebugLogger.Log(null, "requestData: " + data);
            var dataOderBase64 = WebRequestPost.EncodeBaseString(data);
			var requestDic = new Dictionary<string, string>
			{
				{"ctr", "orders"},
				{"act", "localserverconsume"},
				{"uID", SystemInfo.deviceUniqueIdentifier},
				{"data", dataOderBase64}
			};
            return requestDic;
        }
    }
}
