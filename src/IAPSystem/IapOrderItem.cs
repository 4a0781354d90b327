/*
 * Holds one purchase record, read either from a parsed JSON dictionary or from separate
 * transaction fields; its properties are set only by the constructors.
 */
using System.Collections.Generic;


namespace IAPSystem
{
    public class IapOrderItem
    {
        public string OrderId { get; private set; }
        public string ProductId { get; private set; }
        public string PurchaseToken { get; private set; }
        public string Signature { get; private set; }
        public string OriginalJson { get; private set; }
        public string TransactionReceipt { get; private set; }
        

        /// <summary>
        /// Each field is read only when its key exists, so a missing key leaves that property null;
        /// values are stored through ToString, and this constructor never sets TransactionReceipt.
        /// </summary>
        public IapOrderItem(IDictionary<string, object> jsonData)
        {
            if (jsonData.ContainsKey("orderId"))
            {
                OrderId = jsonData["orderId"].ToString();
                
            }
            if (jsonData.ContainsKey("productId"))
            {
                ProductId = jsonData["productId"].ToString();
            }
            if (jsonData.ContainsKey("purchaseToken"))
            {
                PurchaseToken = jsonData["purchaseToken"].ToString();
            }
            if (jsonData.ContainsKey("signature"))
            {
                Signature = jsonData["signature"].ToString();
            }
            if (jsonData.ContainsKey("originalJson"))
            {
                OriginalJson = jsonData["originalJson"].ToString();
            }
        }

        /// <summary>
        /// PurchaseToken and Signature stay null here; the receipt is kept as the base64 text it is
        /// given.
        /// </summary>
        public IapOrderItem(string transactionIdentifier, string productIdentifier, string base64EncodedTransactionReceipt,
            string originalJson)
        {
            ProductId = productIdentifier;
            OrderId = transactionIdentifier;
            TransactionReceipt = base64EncodedTransactionReceipt;
            OriginalJson = originalJson;
        }
    }
}
