/*
 * Drives one bear card. Init stores the bear record, draws it, builds one BearActionItem row per
 * action slot, and subscribes to the bear's change event and the shared timer. Redraws come from
 * onBearChange and from slot buy callbacks; each switches between premium and default art and
 * between locked and open layouts. Feeding spends stock to raise the bear's capacity, and
 * selecting a slot spends that capacity to start or queue work. Buying the bear is gated on stock
 * and price the same way as buying a slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BearItem : MonoBehaviour
{
    public GameObject flyingFood;
    public UISprite defaultIcon;
    public UISprite premiumIcon;
    public UISprite defaultIconBack;
    public UISprite premiumIconBack;
    public UISprite defaultBackground;
    public UISprite premiumBackground;
    public GameObject buyButton;
    public UIGrid grid;
    public UILabel requireLevelLabel;
    public UILabel buyLabel;
    public UILabel buyCountLabel;
    public GameObject feedButton;
    public UILabel feedButtonLabel;
    public GameObject actionItemPrefab;
    public GameObject cloudObject;
    public GameObject capacityCounter;
    public UILabel capacityCounterLabel;
    public UILabel workTimeLabel;

    private BearSlotVO _bearVO;

    /// <summary>
    /// Rows created by initItems, one per slot in the bear record's order.
    /// </summary>
    private List<BearActionItem> actionItems = new List<BearActionItem>();

    /// <summary>
    /// Start point of the food flight. It stays Vector3.zero until the owner sets
    /// FoodFlyFromPosition.
    /// </summary>
    private Vector3 _foodFlyFromPosition = Vector3.zero;

    public Vector3 FoodFlyFromPosition
    {
        get { return _foodFlyFromPosition; }
        set { _foodFlyFromPosition = value; }
    }

    public void Init(BearSlotVO bearVO)
    {
        _bearVO = bearVO;
        initView();
        initValues();
        initItems();
        // Removing before adding keeps a single handler for each event when Init runs again on the
        // same card.
        _bearVO.OnBearVOChange -= onBearChange;
        _bearVO.OnBearVOChange += onBearChange;
        Timer.OnTick -= Tick;
        Timer.OnTick += Tick;
    }

    /// <summary>
    /// Refreshes the remaining work time on every timer tick, whether or not the label is currently
    /// visible.
    /// </summary>
    private void Tick()
    {
        workTimeLabel.text = TimeConverter.timeToCuts(_bearVO.WorkTimeLeft);
    }

    private void onBearChange()
    {
        initView();
    }

    private void initValues()
    {
    }

    public void onFeedClick()
    {
        // When Take reports failure, nothing is fed and no sound, quest update or animation
        // follows.
        if (!Stock.instance.Take(5, 1, null))
        {
            return;
        }

        // One unit raises capacity by 5, for example 12 to 17. The only cap is initView hiding the
        // feed button once CurrentCapacity reaches MaxCapacity.
        _bearVO.CurrentCapacity += 5;
        SoundManager.Instance.PlaySingle("Click");
        QuestManager.instance.CheckAction("bear", "feed", 5, 1, 0.5f);

        StartCoroutine(SpawnFlyingFood());
    }

    /// <summary>
    /// Launches five food objects 0.05 seconds apart, so the last one leaves about 0.2 seconds
    /// after the first.
    /// </summary>
    private IEnumerator SpawnFlyingFood()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject go = Instantiate(flyingFood, _foodFlyFromPosition, Quaternion.identity);
            MiracleMove miracleMove = go.GetComponent<MiracleMove>();
            var side = 1;

            // Range(0, 2) returns 0 or 1, so this is a coin flip that sends the arc's middle point
            // up or down.
            if (UnityEngine.Random.Range(0, 2)%2 == 0)
            {
                side *= -1;
            }

            // Three-point path: the start, a point 40–60% of the way to the counter lifted by up
            // to 0.6 on the chosen side, and the capacity counter itself.
            miracleMove.path = new Vector3[]
            {
                _foodFlyFromPosition,
                Vector3.Lerp(_foodFlyFromPosition, capacityCounter.transform.position,
                    UnityEngine.Random.Range(0.4f, 0.6f)) + new Vector3(0, (UnityEngine.Random.Range(0.0f, 0.6f)*side), 0),
                capacityCounter.transform.position
            };
            miracleMove.StartMove();

            yield return new WaitForSeconds(0.05f);
        }
    }

    private void initItems()
    {
        for (int i = 0; i < _bearVO.ActionSlotVos.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, actionItemPrefab);
            BearActionItem item = obj.GetComponent<BearActionItem>();
            item.Init(_bearVO.ActionSlotVos[i], _bearVO);
            actionItems.Add(item);
            item.TakeCallback += onSlotTakeClick;
            item.BuyCallback += onSlotBuyClick;
            item.SelectCallback += onSlotSelectClick;
        }
        // The grid is laid out once after all rows are added, not once per row.
        grid.Reposition();
    }

    private void onSlotSelectClick(ActionSlotVO actionslotvo)
    {
        // Work needs the slot's full capacity from the bear. With 10 stored and a slot capacity of
        // 15, the feed button is punched as a hint instead.
        if (_bearVO.CurrentCapacity < actionslotvo.Capacity)
        {
            iTween.PunchScale(feedButton,
                iTween.Hash("y", -0.2f, "time", 1f,
                    "easetype", iTween.EaseType.easeOutElastic));
        }
        else
        {
            // With 20 stored and a slot capacity of 15, the bear keeps 5. The slot restarts empty
            // on action 3, and its total work time also becomes 15.
            _bearVO.CurrentCapacity -= actionslotvo.Capacity;
            actionslotvo.CurrentFill = 0;
            actionslotvo.CurrentActionID = 3;
            int workTime = actionslotvo.Capacity;
            actionslotvo.MiningStartTime = UnixTime.instance.GetNowTime();
            actionslotvo.WorkTimeTotal = workTime;
            // The clicked slot is in Open (its select button only shows there), so only another
            // slot already Mining sends this one to Selected; otherwise it starts Mining at once.
            if (_bearVO.ActionSlotVos.Any(item => item.State == BearAction.BearActionState.Mining))
            {
                actionslotvo.State = BearAction.BearActionState.Selected;
            }
            else
            {
                actionslotvo.State = BearAction.BearActionState.Mining;
            }
        }
    }

    private void onSlotBuyClick(ActionSlotVO actionslotvo)
    {
        initView();
    }

    /// <summary>
    /// Credits everything the slot mined to stock and returns the slot to Open for a new selection.
    /// </summary>
    private void onSlotTakeClick(ActionSlotVO actionslotvo)
    {
        Stock.instance.AddAll(actionslotvo.GetMined());
        actionslotvo.State = BearAction.BearActionState.Open;
    }

    /// <summary>
    /// Premium and default art are mutually exclusive, and IsOpen switches between the slot grid
    /// with cloud and the buy button with level requirement.
    /// </summary>
    private void initView()
    {
        NGUITools.SetActive(premiumIcon.gameObject, _bearVO.IsPremium);
        NGUITools.SetActive(premiumIconBack.gameObject, _bearVO.IsPremium);
        NGUITools.SetActive(premiumBackground.gameObject, _bearVO.IsPremium);

        NGUITools.SetActive(defaultIcon.gameObject, !_bearVO.IsPremium);
        NGUITools.SetActive(defaultIconBack.gameObject, !_bearVO.IsPremium);
        NGUITools.SetActive(defaultIconBack.gameObject, !_bearVO.IsPremium);
        NGUITools.SetActive(defaultBackground.gameObject, !_bearVO.IsPremium);
        
        NGUITools.SetActive(grid.gameObject, _bearVO.IsOpen);
        NGUITools.SetActive(buyButton.gameObject, !_bearVO.IsOpen);
        NGUITools.SetActive(cloudObject, _bearVO.IsOpen);
        NGUITools.SetActive(requireLevelLabel.gameObject, !_bearVO.IsOpen);
        requireLevelLabel.text = "Require level " + _bearVO.OpenLevel;

        // For premium bears the level text is overwritten with the lifetime, and feeding is never
        // offered.
        if (_bearVO.IsPremium)
        {
            requireLevelLabel.text = "This is a premium bear, his lifetime: " + _bearVO.Lifetime;
            NGUITools.SetActive(workTimeLabel.gameObject, _bearVO.IsOpen);
            NGUITools.SetActive(feedButton, false);
            NGUITools.SetActive(capacityCounter, !_bearVO.IsOpen);
        }
        else
        {
            // The feed button shows only on an open bear below its cap. At 20 of 20 it is hidden,
            // and at 15 of 20 it is shown.
            NGUITools.SetActive(feedButton, _bearVO.IsOpen && _bearVO.CurrentCapacity < _bearVO.MaxCapacity);
            NGUITools.SetActive(capacityCounter, _bearVO.IsOpen);
            NGUITools.SetActive(workTimeLabel.gameObject, !_bearVO.IsOpen);
            feedButtonLabel.text = "Feed";
        }
        capacityCounterLabel.text = _bearVO.CurrentCapacity + "/" + _bearVO.MaxCapacity;
        buyCountLabel.text = _bearVO.GemPrice.ToString();
    }

    /// <summary>
    /// Same three-way gate as slot buying: open the purchase window when short of material 3, ask
    /// for confirmation above 1000, otherwise buy at once.
    /// </summary>
    public void OnBuyClick()
    {
        if (Stock.instance.GetMaterialCount(3) < _bearVO.GemPrice)
        {
            WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.Normal, null);
        }
        else if (_bearVO.GemPrice > 1000)
        {
            WindowManager.instance.helper.OpenConfirmWindow(3, _bearVO.GemPrice,
                ConfirmedBuy);
        }
        else
        {
            ConfirmedBuy();
        }
    }

    public void ConfirmedBuy()
    {
        StatData statData = new StatData();
        statData.StatType = StatisticType.objects;
        statData.Controller = "stock";
        statData.Action = "buy";
        statData.CountStat = _bearVO.GemPrice;
        statData.Sid = (3).ToString();
        PurchaseTip.InitHint(buyButton.transform, _bearVO.GemPrice*-1, false);
        Stock.instance.Take(3, _bearVO.GemPrice, statData);
        NGUITools.SetActive(buyButton, false);
        OpenSlot();
    }

    /// <summary>
    /// Already-open bears are left untouched. Otherwise work time starts now and runs for the
    /// bear's Lifetime.
    /// </summary>
    private void OpenSlot()
    {
        if (_bearVO.IsOpen)
        {
            return;
        }
        _bearVO.WorkStartTime = UnixTime.instance.GetNowTime();
        _bearVO.WorkTimeLeft = _bearVO.Lifetime;
        _bearVO.IsBought = true;
    }

    private void OnDestroy()
    {
        _bearVO.OnBearVOChange -= onBearChange;
        Timer.OnTick -= Tick;
    }
}
