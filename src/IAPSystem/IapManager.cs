/*
 * Singleton that runs the purchase flow. Its constructor creates the event listener object and the
 * controller, starts the native buyer, and after stock loading has the controller resend saved
 * requests once. BuyIapWithReward stores the chosen item and starts a native purchase only once
 * the buyer has reported ready. Completion and failure handlers are attached for each purchase and
 * dropped when it ends; on success, the order and stored item are passed to the controller.
 */
using System.Collections.Generic;
using CustomLogger;
using IAP.IAPSystem.IAPBridge.NetworkBridge;
using IAP.IAPSystem.IAPManager;
using IAPSystem;
using IAPSystem.IapTypes;
using UnityEngine;

namespace IAPSystem
{
public class IapManager
{ 
    /// <summary>
    /// Created by the static initialiser, so the constructor runs before the first use of Instance.
    /// </summary>
    private static readonly IapManager instance = new IapManager();
    private readonly IapManagerData _data;
    private IIapController _iapController;

    private IapManager()
    {
       _data = new IapManagerData
        {
            CurVisualState = IapManagerVisualState.Normal,
            PlayProductList = new List<IapProductStoreItem>()
        };
        AddListener();
        InitControllers();
        IapNativeBuyer.Instance.Init();
        // ReadyToBuy is only ever set to true, from this callback; until it fires, every BuyIap
        // call takes the error path.
        IapNativeBuyer.Instance.ReadyToBuyConsume += () => { _data.ReadyToBuy = true; };
        IapWorldLoader.StockLoadFinish += ReadAllIaps;
    } 

    public static IapManager Instance
    {
        get { return instance; }
    }

    private static void AddListener()
    {
          GameObject go = new GameObject {name = "IapEventListener"};
          go.AddComponent<IapEventListener>();
    }
    
    public void InitializeIAP()
    {
    }

    private void InitControllers()
    {
        _iapController = new IapController();
    }

    private void ReadAllIaps()
    {
        // Unsubscribing inside the handler makes the start-up resend run once even if the event is
        // raised again.
        IapWorldLoader.StockLoadFinish -= ReadAllIaps;
        _iapController.TrySendRequestFromStartGame();
    }

    private void SetNewState(IapManagerVisualState newState)
    {
        _data.CurVisualState = newState;
    }

    public void BuyIapWithReward(IIapItem item)
    {
        IapRewardViewBridge.OnAfterClickBuyBtn();
        var iapItem = IapExtensions.CreateIapItem(item);
        iapItem = IapExtensions.TryAddBonusLvl(iapItem, item);
        _data.CurIapItem = iapItem;
        BuyIap(iapItem.CurType);
    }

    private void BuyIap(IapType type)
    {
        if (!_data.ReadyToBuy)
        {
            CustomLogger.DebugLogger.Log(this, "_data is not ReadyToBuy");
            // Not ready: the click is reported as an error and initialisation is retried, with no
            // visual state change and no handlers attached.
            IAP.IAPSystem.IAPBridge.NetworkBridge.NetworkBridge.SendInitError("IAP Click Error");
            IapNativeBuyer.Instance.TryFullyInit();
            return;
        }

        SetNewState(IapManagerVisualState.Blocked);
        IapNativeBuyer.Instance.Buy(type);
        _data.CurIapItem.CurType = type;
        // Handlers are attached after Buy is called and are added again on each purchase.
        IapEventListener.PurchaseComplete += PurchaseComplete;
        IapEventListener.PurchaseFailed += PurchaseFailed;
    }
    
    
    private void PurchaseFinished(bool successfully)
    {
        // Assigning null removes every handler on these delegates, not only the ones this manager
        // added.
        IapEventListener.PurchaseComplete = null;
        IapEventListener.PurchaseFailed = null;
        SetNewState(IapManagerVisualState.Normal);
    }
    
    private void PurchaseFailed(string s)
    {
        // On failure the native buyer is asked to consume the product by its IapName before state
        // returns to Normal.
        IapNativeBuyer.Consume(_data.CurIapItem.CurType.IapName);
        PurchaseFinished(false);
    }

    private void PurchaseComplete(IapOrderItem iapOrderItem)
    {
        var orderedItem = _data.CurIapItem;
        PurchaseFinished(true);
        _iapController.OnBuyComplete(iapOrderItem, orderedItem);
    }

    public void GetRewardAfterBuy(string sid, string subPath)
    {
    }

    public List<IapProductStoreItem> GetIapProducts()
    {
        return _data.PlayProductList;
    }
}

/// <summary>
/// State shared by the manager's methods. CurVisualState starts as None, is set to Normal by the
/// constructor and to Blocked while a purchase runs. CurIapItem is the item the next completion
/// reports.
/// </summary>
public class IapManagerData
{
    private IapManagerVisualState _curVisualState = IapManagerVisualState.None;
    public bool ReadyToBuy;
    public IapItem CurIapItem { get; set; }

    public IapManagerVisualState CurVisualState
    {
        get { return _curVisualState; }
        set
        {
            _curVisualState = value;
        }
    }

    public List<IapProductStoreItem> PlayProductList;
}
}
