/*
 * Pairs a purchase's order id with statistics copied from its OrderData, as one entry of a consume
 * request.
 */
namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    public class ConsumeData
    {
        public string OrderId;
        public StatData StatisticsData;

        public ConsumeData(OrderData orderData, PurchaseData data)
        {
            OrderId = data.OrderId;
            StatisticsData = new StatData(orderData);
        }
    }
}
