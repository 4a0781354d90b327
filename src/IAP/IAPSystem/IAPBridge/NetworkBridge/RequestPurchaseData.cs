/*
 * Wraps PurchaseData under a PurchaseData key for the checkorder request JSON.
 */
namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    public class RequestPurchaseData
    {
        public PurchaseData PurchaseData;

        public override string ToString()
        {
            return "PurchaseData: " + PurchaseData;
        }
    }
}
