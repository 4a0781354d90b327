/*
 * Drives one action slot row in a bear's panel. Init stores the slot and bear records, draws the
 * row once, then subscribes to the slot's change event so each later change redraws it. Every
 * redraw first hides all optional widgets, and the state switch then turns on only what Closed,
 * Open, Selected, Mining or Harvest needs. Button handlers report to the owner through three
 * callbacks: buying is gated on stock and price, and taking also launches reward animations.
 * Mining hooks the shared timer tick to refresh progress, and OnDestroy removes both
 * subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BearActionItem : MonoBehaviour
{
    /// <summary>
    /// Signature the owner uses to learn which slot record a button was pressed on.
    /// </summary>
    public delegate void onActionClick(ActionSlotVO actionSlotVo);

    public UILabel nameLabel;
    public UI2DSprite itemSprite;
    public GameObject selectButton;
    public GameObject takeButton;
    public GameObject buyButton;
    public UILabel capacityCounter;
    public GameObject progressBar;
    public UISprite progressSprite;
    public GameObject timer;
    public UILabel timerLabel;
    public UILabel selectLabel;
    public UILabel takeLabel;
    public UILabel buyLabel;
    public UILabel priceLabel;
    public UISprite background;
    public UISprite addSprite;

    /// <summary>
    /// Slot record this row mirrors. It is set in Init and read by every redraw, tick and click
    /// handler, so none of those may run before Init.
    /// </summary>
    private ActionSlotVO _actionSlotVO;
    private BearSlotVO _bearVO;

    /// <summary>
    /// Assigned by the owning BearItem after Init. Each click handler checks for null before
    /// invoking, so an unassigned callback is simply skipped.
    /// </summary>
    public onActionClick SelectCallback;
    public onActionClick BuyCallback;
    public onActionClick TakeCallback;

    public void Init(ActionSlotVO actionVO, BearSlotVO bearVO)
    {
        _actionSlotVO = actionVO;
        _bearVO = bearVO;

        // The first draw comes from this direct call because the change subscription below is only
        // added afterwards.
        initView();
        initValues();
        setLocales();
        _actionSlotVO.OnActionVOChange += OnVOChange;
    }

    private void OnVOChange()
    {
        updateViewToState();
    }

    private void setLocales()
    {
        selectLabel.text = "Select";
        takeLabel.text = "Take";
        buyLabel.text = "Buy";
    }

    private void initView()
    {
        updateViewToState();
    }

    private void initValues()
    {
    }

    /// <summary>
    /// Hides every widget that any state may turn on, so switching states never leaves another
    /// state's buttons visible. Background and price label are not hidden here; the states only
    /// retint or rewrite them.
    /// </summary>
    private void resetItemState()
    {
        NGUITools.SetActive(itemSprite.gameObject, false);
        NGUITools.SetActive(nameLabel.gameObject, false);
        NGUITools.SetActive(selectButton, false);
        NGUITools.SetActive(takeButton, false);
        NGUITools.SetActive(buyButton, false);
        NGUITools.SetActive(capacityCounter.gameObject, false);
        NGUITools.SetActive(progressBar, false);
        NGUITools.SetActive(timer, false);
        NGUITools.SetActive(addSprite.gameObject, false);
    }

    public void updateViewToState()
    {
        resetItemState();
        // A state not listed here leaves the row with everything hidden by the reset.
        switch (_actionSlotVO.State)
        {
            case BearAction.BearActionState.Closed:
                UpdateToClosed();
                break;

            case BearAction.BearActionState.Harvest:
                UpdateToHarvest();
                break;

            case BearAction.BearActionState.Mining:
                UpdateToMining();
                break;

            case BearAction.BearActionState.Open:
                UpdateToOpen();
                break;

            case BearAction.BearActionState.Selected:
                UpdateToSelected();
                break;
        }
    }

    /// <summary>
    /// Shows the queued action's picture and title but no buttons. The picture gets a tint string
    /// different from the one Mining and Harvest use.
    /// </summary>
    private void UpdateToSelected()
    {
        background.color = Colors.HexToColor("FFFFFFFF");
        itemSprite.color = Colors.HexToColor("FFFFFF64");
        NGUITools.SetActive(itemSprite.gameObject, true);
        NGUITools.SetActive(nameLabel.gameObject, true);
        itemSprite.sprite2D = SpriteManager.instance.GetSprite(_actionSlotVO.CurrentActionID);
        SpriteManager.MakeSpritePerfect(itemSprite, 65, 65);
        nameLabel.text = Lang.GetTitle(_actionSlotVO.CurrentActionID);
    }

    /// <summary>
    /// Only the select button is shown. The counter text is refreshed, but the counter itself stays
    /// hidden from the reset in this state.
    /// </summary>
    private void UpdateToOpen()
    {
        itemSprite.color = Colors.HexToColor("FFFFFFFF");
        background.color = Colors.HexToColor("FFFFFFFF");
        NGUITools.SetActive(selectButton, true);
        capacityCounter.text = _actionSlotVO.CurrentFill + "/" + _actionSlotVO.Capacity;
    }

    private void UpdateToMining()
    {
        // Removing before adding keeps a single subscription when the row re-enters Mining, so
        // Tick never runs twice per timer tick.
        Timer.OnTick -= Tick;
        Timer.OnTick += Tick;
        itemSprite.color = Colors.HexToColor("FFFFFFFF");
        background.color = Colors.HexToColor("FFFFFFFF");
        NGUITools.SetActive(itemSprite.gameObject, true);
        NGUITools.SetActive(nameLabel.gameObject, true);
        NGUITools.SetActive(progressBar, true);
        NGUITools.SetActive(timer, true);
        NGUITools.SetActive(capacityCounter.gameObject, true);
        capacityCounter.text = _actionSlotVO.CurrentFill + "/" + _actionSlotVO.Capacity;
        nameLabel.text = Lang.GetTitle(_actionSlotVO.CurrentActionID);
        itemSprite.sprite2D = SpriteManager.instance.GetSprite(_actionSlotVO.CurrentActionID);
        SpriteManager.MakeSpritePerfect(itemSprite, 65, 65);
    }

    private void Tick()
    {
        // The float cast keeps the division fractional. With 30 left of a 120 total, the fill is 1
        // - 0.25 = 0.75, so the bar grows as time runs out.
        float percentage = 1 - ((float) _actionSlotVO.WorkTimeLeft/_actionSlotVO.WorkTimeTotal);
        capacityCounter.text = _actionSlotVO.CurrentFill + "/" + _actionSlotVO.Capacity;
        timerLabel.text = TimeConverter.timeToCuts(_actionSlotVO.WorkTimeLeft);
        progressSprite.fillAmount = percentage;
    }

    private void UpdateToHarvest()
    {
        itemSprite.color = Colors.HexToColor("FFFFFFFF");
        background.color = Colors.HexToColor("FFFFFFFF");
        NGUITools.SetActive(itemSprite.gameObject, true);
        NGUITools.SetActive(nameLabel.gameObject, true);
        NGUITools.SetActive(takeButton, true);
        NGUITools.SetActive(capacityCounter.gameObject, true);
        nameLabel.text = Lang.GetTitle(_actionSlotVO.CurrentActionID);
        capacityCounter.text = _actionSlotVO.CurrentFill + "/" + _actionSlotVO.Capacity;
        itemSprite.sprite2D = SpriteManager.instance.GetSprite(_actionSlotVO.CurrentActionID);
        SpriteManager.MakeSpritePerfect(itemSprite, 65, 65);
    }

    /// <summary>
    /// Locked slot: the add sprite and buy button are shown with the gem price, and the background
    /// gets a tint different from the other states.
    /// </summary>
    private void UpdateToClosed()
    {
        itemSprite.color = Colors.HexToColor("FFFFFFFF");
        background.color = Colors.HexToColor("FFFFFF64");
        NGUITools.SetActive(addSprite.gameObject, true);
        NGUITools.SetActive(buyButton, true);
        priceLabel.text = _actionSlotVO.GemPrice.ToString();
    }

    /// <summary>
    /// Only forwards the click; the owner decides whether the bear has enough capacity to start
    /// work.
    /// </summary>
    public void OnSelectClick()
    {
        if (SelectCallback != null)
        SelectCallback(_actionSlotVO);
    }

    public void OnTakeClick()
    {
        if (TakeCallback != null)
            TakeCallback(_actionSlotVO);

        // TakeCallback runs first; in BearItem it credits the mined goods to stock and sets the
        // slot to Open. The bonus and fly animations below then call GetMined again for their
        // contents.
        TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(
                    TreasuresManager.instance.ConvertToTreasureFormat(_actionSlotVO.GetMined()),
                    transform.position, true, 2));
        StartCoroutine(startRewardAnim(_actionSlotVO.GetMined()));
    }

    public void OnBuyClick()
    {
        // Three outcomes. With 400 of material 3 and a price of 500, the purchase window opens.
        // With 2000 and a price of 1500, a confirm window opens and calls ConfirmedBuy on
        // approval. A price of exactly 1000 or less buys at once.
        if (Stock.instance.GetMaterialCount(3) < _actionSlotVO.GemPrice)
        {
            WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.Normal, null);
        }
        else if (_actionSlotVO.GemPrice > 1000)
        {
            WindowManager.instance.helper.OpenConfirmWindow(3, _actionSlotVO.GemPrice,
                ConfirmedBuy);
        }
        else
       {
          ConfirmedBuy();
      }
    }

    /// <summary>
    /// Reached directly or from the confirm window. It records a stock "buy" statistic, spends
    /// GemPrice of material 3, unlocks the slot through IsOpen and State, then lets the owner
    /// redraw through BuyCallback.
    /// </summary>
    public void ConfirmedBuy()
    {
        StatData statData = new StatData();
        statData.StatType = StatisticType.objects;
        statData.Controller = "stock";
        statData.Action = "buy";
        statData.CountStat = _actionSlotVO.GemPrice;
        statData.Sid = (3).ToString();
        // The hint shows the price negated, so a price of 250 appears as -250 over the buy button.
        PurchaseTip.InitHint(buyButton.transform, _actionSlotVO.GemPrice*-1, false);
        Stock.instance.Take(3, _actionSlotVO.GemPrice, statData);
        NGUITools.SetActive(buyButton, false);
        _actionSlotVO.IsOpen = true;
        _actionSlotVO.State = BearAction.BearActionState.Open;

        if (BuyCallback != null)
            BuyCallback(_actionSlotVO);
    }

    /// <summary>
    /// Detaches from the slot record and the shared timer, so neither calls into a destroyed row.
    /// </summary>
    private void OnDestroy()
    {
        _actionSlotVO.OnActionVOChange -= OnVOChange;
        Timer.OnTick -= Tick;
    }

    /// <summary>
    /// Spawns one flying item per unit of each reward entry, with a random pause between spawns.
    /// For example, {7: 3} launches three items of sid 7 from the take button.
    /// </summary>
    IEnumerator startRewardAnim(Dictionary<int, int> items)
    {
        double count = 1;
        foreach (KeyValuePair<int, int> entry in items)
        {
            // Ceiling leaves an int value unchanged, so 4 stays 4. Negative amounts are replaced
            // by a single item.
            count = Math.Ceiling((double) entry.Value);
            if (count < 0)
            {
                count = 1;
            }
            for (int i = 0; i < count; i++)
            {
                MakeFly(entry.Key, takeButton.transform);
                // The random 0.03–0.1 second stagger keeps the items from launching in one clump.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.03f, 0.1f));
            }
        }
    }

    /// <summary>
    /// Spawns a single collected item (amount is fixed at 1) on the overlay layer at the given
    /// transform and starts its burst toward a fixed fly point.
    /// </summary>
    private void MakeFly(int rewardId, Transform parentTrans)
    {
        const int amount = 1;
        Vector3 flyingItemScale = new Vector3(1.6f, 1.6f, 1.6f);

        // The overlay container is activated before the child is added so that the spawned item
        // runs its coroutine in an active hierarchy.
        OverDepthItems.instance.SetActive(true);
        for (int i = 0; i < amount; i++)
        {
            var spawnedObject = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
            spawnedObject.transform.position = parentTrans.position;
            spawnedObject.transform.localScale = flyingItemScale;
            // The integer Range excludes its upper bound, so this yields 0 or 1. That is mapped
            // below to side 1 or -1 for the burst direction.
            int pos = UnityEngine.Random.Range(0, 2);
            Vector3 flyPoint = new Vector3(170f, -230f, 00f);
            if (pos == 0)
            {
                pos = 1;
            }
            else
            {
                pos = -1;
            }
            spawnedObject.GetComponent<CollectedItem>().sid = rewardId;
            spawnedObject.GetComponent<CollectedItem>().achievement = true;
            NGUITools.SetActive(spawnedObject.GetComponent<CollectedItem>().shine, true);
            spawnedObject.GetComponent<CollectedItem>()
                .StartCoroutine(spawnedObject.GetComponent<CollectedItem>().boom(true, flyPoint, 2.5f,
                    pos));
            OverDepthItems.instance.LastObjectSpawned(spawnedObject);
        }
    }
}
