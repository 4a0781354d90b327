namespace IAPSystem
{
    /// <summary>
    /// Whether the purchase UI is free (Normal) or waits for a purchase in progress (Blocked).
    /// </summary>
    public enum IapManagerVisualState
    {
        None,
        Normal,
        Blocked
    }
}
