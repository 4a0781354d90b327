// Stands in for the device's native billing service (the store app that takes payment for in-app
// products), used by the game's IAPNative wrapper. Nothing is paid here: a purchase answers
// "not paid" unless a test has itself called MarkPaid for that product.
using System.Collections.Generic;

namespace NativeBilling
{
    public static class BillingService
    {
        private static readonly HashSet<string> paidProducts = new HashSet<string>();
        private static int lastOrderNumber;

        /// <summary>
        /// For tests only: the next purchase of this product is paid.
        /// </summary>
        public static void MarkPaid(string productId)
        {
            lock (paidProducts)
            {
                paidProducts.Add(productId);
            }
        }

        /// <summary>
        /// Asks for payment of one product: the order id when paid, null when not paid.
        /// </summary>
        public static string Purchase(string productId)
        {
            lock (paidProducts)
            {
                if (!paidProducts.Remove(productId))
                {
                    return null;
                }
                lastOrderNumber++;
                return "order." + lastOrderNumber;
            }
        }
    }
}
