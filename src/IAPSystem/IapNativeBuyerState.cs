namespace IAPSystem
{
    /// <summary>
    /// Billing set-up steps of IapNativeBuyer: nothing yet, billing supported, products queried.
    /// </summary>
    public enum IapNativeBuyerState
    {
        None,
        BillingReady,
        QueryReady
    }
}
