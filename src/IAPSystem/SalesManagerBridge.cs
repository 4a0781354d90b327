/*
 * Reports a finished store purchase. It raises OnIapBuyComplete with the order, then reduces the
 * product id with GetTypeForStatistics: "actions" goes to BuyAction, "bigsale" goes to BuyBigsale,
 * and any other type only raises the event.
 */
using System;
using IAP.IAPSystem.IAPBridge;

namespace IAPSystem
{
public static class SalesManagerBridge
{
    /// <summary>
    /// Starts with an empty handler, so raising the event needs no null check.
    /// </summary>
    public static event Action<OrderData> OnIapBuyComplete = (a) => { };
    
    public static void IapBuyComplete(string saleId, string productId, OrderData order = null)
    {
        OnIapBuyComplete(order);
        
        switch (IapExtensions.GetTypeForStatistics(productId))
        {
            case "actions":
                SalesManager.Instance.BuyAction(saleId);
                break;
            case "bigsale":
                SalesManager.Instance.BuyBigsale(saleId);
                break;
        }
    }
}
}
