using IAPSystem;

// ReSharper disable once CheckNamespace
public static class BuyIapBridge
{
    /// <summary>
    /// Static wrapper that passes the item on to IapManager.Instance.
    /// </summary>
    public static void BuyIapWithReward(IIapItem iapItem)
    {
        IapManager.Instance.BuyIapWithReward(iapItem);
    }
}
