/*
 * Parses an order-list reply from the local server. For each order it grants the reward, then
 * reports the purchase complete to SalesManagerBridge with a null OrderData.
 */
using IAP.IAPSystem.IAPBridge.NetworkBridge;

namespace IAPSystem
{
    public static class ConsumeDataLocalServer
    {
        public static void ReadData(string data)
        {
            var result = LitJson.JsonMapper.ToObject<IapLocalServerRequestModel>(data);
            var orderList = result.GetOrderList();
            foreach (var order in orderList)
            {
                CustomLogger.DebugLogger.Log(null, order);
                GetReward(order);
                SalesManagerBridge.IapBuyComplete(order.pos, order.marketId, null);
            }
        }

        private static void GetReward(IapLocalServerRequestModel.DataWithOrdersModel.OrderData order)
        {
            // A bonus sid path is looked up only when bonus is 1; every other order passes an
            // empty path.
            var sidPath = order.bonus == 1 ? IapFactory.GetSidPath(order.type, order.pos) : string.Empty;
            IapManager.Instance.GetRewardAfterBuy(order.pos, sidPath);
        }
    }
}
