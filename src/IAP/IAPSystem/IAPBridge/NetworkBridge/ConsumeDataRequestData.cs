/*
 * Holds ConsumeData entries in a list under the ConsumeData field, the shape that
 * NetworkBridgeHelper.ConsumeOrders serializes to JSON.
 */
using System.Collections.Generic;
using System.Linq;

namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    public class ConsumeDataRequestData
    {
        public List<ConsumeData> ConsumeData;

        public ConsumeDataRequestData(OrderData orderData, PurchaseData data)
        {
            ConsumeData = new List<ConsumeData>();
            var consumeData = new ConsumeData(orderData, data);
            ConsumeData.Add(consumeData);
        }

        public ConsumeDataRequestData(IEnumerable<ConsumeData> orderDataList)
        {
            // ToList builds a new list, so later changes to the source sequence do not alter this
            // request.
            ConsumeData = orderDataList.ToList();
        }
    }
}
