/*
 * Holds the four store purchase fields exchanged with the order server. NetworkBridgeHelper builds
 * an instance with field initializers, and RewardController builds one from a LitJson object.
 */
using System.Text;
using LitJson;

namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    /// <summary>
    /// Класс будет содержать все данные, которые присылает  покупка от Google или Apple для запроса к локальному серверу
    ///  </summary>
    public class PurchaseData
    {
        public string ProductId;
        public string PurchaseToken;
        public string DeveloperPayload;
        public string OrderId;

        public PurchaseData(JsonData sourceData)
        {
            // Reads each key by its exact PascalCase name, which is the same name these fields are
            // serialized under.
            ProductId = sourceData["ProductId"].ToString();
            PurchaseToken = sourceData["PurchaseToken"].ToString();
            DeveloperPayload = sourceData["DeveloperPayload"].ToString();
            OrderId = sourceData["OrderId"].ToString();
        }

        public PurchaseData()
        {
        }

        public override string ToString()
        {
            // Produces one log line, such as ProductId: p PurchaseToken: t DeveloperPayload: {...}
            // OrderId: o.
            var sbResult = new StringBuilder();
            sbResult.Append("ProductId: ");
            sbResult.Append(ProductId);
            sbResult.Append(" PurchaseToken: ");
            sbResult.Append(PurchaseToken);
            sbResult.Append(" DeveloperPayload: ");
            sbResult.Append(DeveloperPayload);
            sbResult.Append(" OrderId: ");
            sbResult.Append(OrderId);
            return sbResult.ToString();
        }
    }
}
