/*
 * Grants purchase rewards. A type string picks an IRewardModel from RewardFactory; the model
 * yields item-id-to-count pairs, which are added to Stock and shown through IapRewardViewBridge.
 * GetReward(string ordersData) parses a server reply and rebuilds each OrderData from its
 * developer payload. It then rewards, consumes and reports each order, and keeps the matching
 * ConsumeData list for GetRewardList.
 */
using System.Collections.Generic;
using IAP.IAPSystem.IAPBridge;
using IAP.IAPSystem.IAPBridge.NetworkBridge;
using IAPSystem;
using LitJson;
using UnityEngine;

namespace IAPSystem
{
    public class RewardController : IRewardController
    {
        public void GetReward(string rewardSid, bool needBonus)
        {
            string type = string.Empty;
            // This overload always uses the Promo reward model, whatever the purchase.
            type = "Promo";
            Dictionary<int, int> goodsDic = RewardFactory.GetModel(type).GetRewardDic(rewardSid, needBonus);
            Stock.instance.AddAll(goodsDic);
            IapRewardViewBridge.AfterRewardComplete(goodsDic);
        }

        public void GetReward(string type, string rewardSid, bool needBonus = false, string subSid = "")
        {
            var model = RewardFactory.GetModel(type);
            Dictionary<int, int> goodsDic = model.GetRewardDic(rewardSid, needBonus, subSid);
            Stock.instance.AddAll(goodsDic);
            IapRewardViewBridge.AfterRewardComplete(goodsDic);
        }

        public void GetRewardFromOrderData(OrderData order)
        {
            var path = IapFactory.GetPath(order.type, order.pos, order.subpos);
            // needBonus is true only when bonus is 1 and the sid path lookup returns a non-empty
            // string.
            var sidPath = order.bonus == 1 ? IapFactory.GetSidPath(order.type, order.pos) : string.Empty;
            var needBonus = sidPath != string.Empty;
            GetReward(order.type, order.pos, needBonus, order.subpos);
            // The store purchase is consumed after the reward is granted and before the sale is
            // reported complete.
            IapNativeBuyer.Consume(order.marketId);
            Debug.Log("From55");
            SalesManagerBridge.IapBuyComplete(order.pos, order.marketId, order);
        }

        public void GetRewardFromEditor(IapItem item)
        {
            // Derives the type from the item itself and reports completion with a null OrderData.
            string type = OrderData.GetTypeOfIap(item);
            GetReward(type, item.ActionId, item.Bonus);
            SalesManagerBridge.IapBuyComplete(item.ActionId, item.CurType.IapName, null);
        }

        private void GetRewardsFromList(IEnumerable<OrderData> orderList)
        {
            foreach (var order in orderList)
            {
                GetRewardFromOrderData(order);
            }
        }

        private List<ConsumeData> _consumeDataList;
        private List<OrderData> _orderDataList;
        public void GetReward(string ordersData)
        {
            // GetConsumeDataList must run first, because it also refills _orderDataList, which the
            // reward loop reads.
            _consumeDataList = GetConsumeDataList(ordersData);
            GetRewardsFromList(_orderDataList);
        }

        private List<ConsumeData> GetConsumeDataList(string ordersData)
        {
            CustomLogger.DebugLogger.Log(null, "GetRewardFromBuy: " + ordersData);
            JsonData jsonData = JsonMapper.ToObject(ordersData);
            // Expects data.result to be an object whose values each hold ProductId, PurchaseToken,
            // DeveloperPayload and OrderId.
            JsonData jsonParsedData = jsonData["data"]["result"];
            List<ConsumeData> consumeDataList = new List<ConsumeData>();
            _orderDataList = new List<OrderData>();
            foreach (string key in jsonParsedData.Keys)
            {
                JsonData value = jsonParsedData[key];
                PurchaseData data = new PurchaseData(value);
                // The developer payload is the OrderData JSON written by NetworkBridgeHelper, read
                // back here with LitJson.
                OrderData orderData = JsonMapper.ToObject<OrderData>(data.DeveloperPayload);
                _orderDataList.Add(orderData);
                ConsumeData consumeData = new ConsumeData(orderData, data);
                consumeDataList.Add(consumeData);
            }

            return consumeDataList;
        }

        public IEnumerable<ConsumeData> GetRewardList()
        {
            // Null until GetReward(string) has run; after that, it is the list from the latest
            // call, in the form NetworkBridgeHelper.ConsumeOrders takes.
            return _consumeDataList;
        }
    }
}
