/*
 * A single shop row that sells one item. Initialization reads the row's price and output, then
 * sets up one of two modes. In the normal mode, BuyItem checks material 3, may ask for
 * confirmation above 1000, and ConfirmedBuy takes the price, adds the output and spawns a flying
 * pickup. When the price material is 359, the row becomes an ad-driven speed-up: the buy and
 * search buttons are hidden, a countdown runs on Timer ticks, and a watched rewarded video grants
 * the output and restarts the countdown. The ad-status and Timer subscriptions are dropped in
 * OnDisable and OnDestroy.
 */
using UnityAds;
using UnityEngine;

public class PurchaseItem : MonoBehaviour, ISortable
{
    public UILabel titleLabel;
    public UILabel priceLabel;
    public UILabel countLabel;
    public UILabel buyButtonLabel;

    public GameObject messageLabelTop;
    public GameObject messageLabelBottom;

    public UI2DSprite sprite;

    public GameObject buyButton;

    [SerializeField] private GameObject searchButton;

    [SerializeField] private GameObject speedUpButton;
    [SerializeField] private GameObject timerButton;
    [SerializeField] private UILabel speedUpLabel;
    [SerializeField] private UILabel timerLabel;

    [SerializeField] private UISprite speedUpButtonSprite;

    /// <summary>
    /// priceWhat and priceCount come from the first entry of the item's Price dictionary; in
    /// speed-up mode, priceCount is the cooldown length in seconds.
    /// </summary>
    public int priceWhat;
    public int priceCount;

    public int outSid;
    public int outCount;

    private int outID;

    /// <summary>
    /// Seconds left before the speed-up can be used again; it can go negative, which marks the
    /// countdown as finished.
    /// </summary>
    private int currentTime;

    public int SortOrder { get; set; }

    private void Start()
    {
        buyButtonLabel.text = Lang.localeDictionary["flash:1382952379751"];
        speedUpLabel.text = Lang.localeDictionary["flash:1532420747175"];
    }

    public void Initialization(GameDataModel.EnergyData itemData, int sort = 0, bool glow = false)
    {
        SortOrder = sort;

        try
        {
            var keys = itemData.Price.Keys;
            // Only the first key is used, because the loop breaks after one pass.
            foreach (int key in keys)
            {
                priceWhat = key;
                priceCount = itemData.Price[key];
                if (priceWhat == 359)
                {
                    OnAdsStatusChange(AdvertisingManager.Instance.IsReady("rewardedVideo"));
                    // Unsubscribing before subscribing keeps a handler from being registered twice
                    // when Initialization runs again on the same row.
                    AdvertisingManager.Instance.OnStatusChange -= OnAdsStatusChange;
                    AdvertisingManager.Instance.OnStatusChange += OnAdsStatusChange;

                    var now = UnixTime.instance.GetNowTime();
                    var energyRecieveTime = 
                        int.Parse(SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.TimeForNextGetEnergyBySpeedUp).ToString());
                    // For example, with priceCount 3600, a saved time of 1000 and now 2800,
                    // deltaTime is 1800 and currentTime is 1800 seconds remaining.
                    var deltaTime = now - energyRecieveTime;
                    currentTime =  priceCount - deltaTime;

                    UpdateToSpeedUpPurchaseItem();

                    Timer.OnTick -= Timer_OnTick;
                    Timer.OnTick += Timer_OnTick;
                }

                break;
            }
        }
        catch
        {
            // If reading the price throws, the row falls back to a price of 1 of material 3.
            priceWhat = 3;
            priceCount = 1;
        }

        outSid = itemData.OutSid;
        outID = itemData.ID;

        // A Count of 0 means "fill up to the limit". With energyLimit 50 and 30 of material 4 in
        // stock, outCount is 20. When stock is already at or above the limit, the buy button is
        // hidden instead.
        if (itemData.Count == 0)
        {
            if (Stock.instance.energyLimit > Stock.instance.GetMaterialCount(4))
            {
                outCount = Stock.instance.energyLimit - Stock.instance.GetMaterialCount(4);

                NGUITools.SetActive(countLabel.transform.parent.gameObject, false);
                NGUITools.SetActive(messageLabelTop, true);
            }
            else
            {
                NGUITools.SetActive(buyButton, false);

                NGUITools.SetActive(countLabel.transform.parent.gameObject, false);
                NGUITools.SetActive(messageLabelBottom, true);
                NGUITools.SetActive(messageLabelTop, true);
            }
        }
        else
        {
            outCount = itemData.Count;
            countLabel.text = "+" + outCount;
        }

        titleLabel.text = Lang.localeDictionary[itemData.Title];
        NGUITools.SetActive(searchButton, !Stock.IsCurrency(outSid));

        priceLabel.text = priceCount.ToString();
        sprite.sprite2D = SpriteManager.instance.GetSprite(itemData.ID);
        sprite.MakePixelPerfect();
        // The tip needs a UIScrollView somewhere above this row's parent; GetComponentInParent
        // starts from transform.parent.
        sprite.GetComponent<ClickTipOnCollider>().Initialization(transform.parent.GetComponentInParent<UIScrollView>().gameObject, outSid, true, false);
    }

    private void OnAdsStatusChange(bool canShowReward)
    {
        speedUpButtonSprite.spriteName = canShowReward ? "YellowBttn50" : "GrayBttn52";
    }

    public void BuyItem()
    {
        SoundManager.Instance.PlaySingle("Click");

        // Without enough of material 3, the purchase window opens and nothing is charged.
        if (Stock.instance.GetMaterialCount(3) < priceCount)
        {
            WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.High);
            return;
        }

        if (priceCount > 1000)
            WindowManager.instance.helper.OpenConfirmWindow(3, priceCount, ConfirmedBuy);
        else
            ConfirmedBuy();
    }

    public void SpeedUpButton()
    {
        if (!AdvertisingManager.Instance.IsReady("rewardedVideo"))
            return;

        SoundManager.Instance.PlaySingle("Click");

        AdvertisingManager.Instance.ShowAds("rewardedVideo", SpeedUpByWatchAd);
    }

    /// <summary>
    /// Grants the output, saves the current time as the new reference for the cooldown and restarts
    /// the countdown at the full priceCount.
    /// </summary>
    void SpeedUpByWatchAd(bool success)
    {
        if (!success)
            return;

        StatisticsCollector.AddToAdsStatistic(outID, outCount, AdsActionType.SpeedUp);

        Stock.instance.Add(outSid, outCount);
        var now = UnixTime.instance.GetNowTime();

        SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.TimeForNextGetEnergyBySpeedUp, now);
        currentTime = priceCount;

        Timer.OnTick -= Timer_OnTick;
        Timer.OnTick += Timer_OnTick;
    }

    public void ConfirmedBuy()
    {
        PurchaseTip.InitHint(buyButton.transform, priceCount * -1);

        StatData stat = new StatData
        {
            StatType = StatisticType.objects,
            Controller = "stock",
            Action = "purchasepack",
            CountStat = outCount,
            Sid = outSid.ToString()
        };

        // Take returns false when the charge is refused; in that case nothing is added and no
        // pickup is spawned.
        if (!Stock.instance.Take(priceWhat, priceCount, stat))
            return;

        Stock.instance.Add(outSid, outCount);

        BuyMaterial();

        TopPanelBridge.UIPanel.Refresh();
    }

    /// <summary>
    /// The display is refreshed before the decrement. From currentTime 1, the first tick shows the
    /// timer and leaves 0. The next tick shows the speed-up button, drops the value to -1, hides
    /// the timer and unsubscribes.
    /// </summary>
    void Timer_OnTick()
    {
        UpdateToSpeedUpPurchaseItem();
        currentTime--;
        if (currentTime >= 0)
            return;

        NGUITools.SetActive(timerButton, false);
        Timer.OnTick -= Timer_OnTick;
    }

    void UpdateToSpeedUpPurchaseItem()
    {
        speedUpButtonSprite.spriteName = AdvertisingManager.Instance.IsReady("rewardedVideo") ? "YellowBttn50" : "GrayBttn52";

        // The speed-up button and the timer are mutually exclusive, and currentTime decides which
        // one shows.
        NGUITools.SetActive(speedUpButton, currentTime <= 0);
        NGUITools.SetActive(timerButton, currentTime > 0);
        NGUITools.SetActive(buyButton, false);
        NGUITools.SetActive(searchButton, false);
        timerLabel.text = TimeConverter.timeToDays(currentTime);
    }

    private void BuyMaterial()
    {
        MakeFly();
    }

    private void MakeFly()
    {
        var countGet = 1;
        var scalePrefabs = new Vector3(1.6f, 1.6f, 1.6f);

        OverDepthItems.instance.SetActive(true);

        for (var i = 0; i < countGet; i++)
        {
            var newItem = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
            newItem.transform.position = transform.position;
            newItem.transform.localScale = scalePrefabs;

            // The pickup bursts toward positive x when spawned left of -100, and toward negative x
            // otherwise.
            var side = 0;
            if (newItem.transform.position.x < -100)
                side = 1;
            else
                side = -1;

            newItem.GetComponent<CollectedItem>().sid = outSid;
            newItem.GetComponent<CollectedItem>().achievement = true;
            NGUITools.SetActive(newItem.GetComponent<CollectedItem>().shine, true);
            newItem.GetComponent<CollectedItem>()
                .StartCoroutine(newItem.GetComponent<CollectedItem>().boom(true, Vector3.zero, 2.5f, side));

            OverDepthItems.instance.LastObjectSpawned(newItem);
        }
    }

    public void Search()
    {
        SoundManager.Instance.PlaySingle("Click");
        Others.FindManager.Find(outSid);
    }

    private void OnDisable()
    {
        // The ad subscription ends on disable, but the Timer subscription lasts until destroy, so
        // the countdown keeps advancing while the row is inactive.
        AdvertisingManager.Instance.OnStatusChange -= OnAdsStatusChange;
    }

    private void OnDestroy()
    {
        Timer.OnTick -= Timer_OnTick;
    }
}
