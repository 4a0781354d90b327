using IAP.IAPSystem.IAPBridge;
using IAP.IAPSystem.IAPManager;
using IAPSystem;
using NativeBilling;

/// <summary>
/// The game's wrapper over the device billing: starts the IAP system, gives product prices and
/// buys the product of an offer. A paid purchase goes to the server check and reward like the
/// IapManager purchases; an unpaid one grants nothing.
/// </summary>
public class IAPNative
{
    private static IAPNative _instance;
    private IIapController _iapController;

    private IAPNative()
    {
    }

    public static IAPNative Instance
    {
        get { return _instance ?? (_instance = new IAPNative()); }
    }

    /// <summary>
    /// The order being paid for, so the save made just before the payment holds it; null when no
    /// payment is in progress.
    /// </summary>
    public OrderData CurrentOrderData { get; private set; }

    /// <summary>
    /// Creates the IapManager (event listener, controller, native buyer), which sends the
    /// unsent orders once all units have loaded.
    /// </summary>
    public void Initialize()
    {
        IapManager.Instance.InitializeIAP();
    }

    /// <summary>
    /// The store's price of the product, or the default price text when the store gave none.
    /// </summary>
    public string GetProductLocalizedPriceString(string productId)
    {
        return IapProductStoreExtension.GetCostPrice(productId);
    }

    /// <summary>
    /// Saves the game with the order, then asks the billing for payment. Unpaid: the order is
    /// dropped. Paid: the order is checked with the server, which grants the reward.
    /// </summary>
    public void TryBuy(string productId, IIapItem item)
    {
        var iapItem = IapExtensions.TryAddBonusLvl(IapExtensions.CreateIapItem(item), item);
        CurrentOrderData = new OrderData(iapItem);
        IapRewardViewBridge.OnAfterClickBuyBtn();
        var purchase = BillingService.Purchase(productId);
        CurrentOrderData = null;
        if (purchase == null)
        {
            CustomLogger.DebugLogger.Log(this, "Purchase not paid: " + productId);
            return;
        }
        if (_iapController == null)
        {
            _iapController = new IapController();
        }
        _iapController.OnBuyComplete(new IapOrderItem(purchase), iapItem);
    }
}
