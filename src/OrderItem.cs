/*
 * Renders one order card and keeps it in step with its OrderItemVO data. Assigning OrderVO runs
 * Initialization, which picks a layout from the VO state. Every layout first calls DisableAll and
 * then switches on only its own sprites and labels, and a VO whose isOpen is false always ends
 * fully hidden. While the object is enabled, Tick is subscribed to Timer.OnTick and counts down a
 * reload, raising the static RequestNewOrderVO once the countdown runs out. Clicks go out through
 * the static OnClickAction, so one listener serves every card and tells them apart by the item
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Security.Policy;
using UnityEngine;


public class OrderItem : MonoBehaviour
{
    public UISprite pinSprite;
    public UISprite pinShadowSprite;
    
    public UISprite wholeBacking;
    public UISprite tornBacking;
    public UISprite tornBacking2;

    public GameObject coinsObject;
    public GameObject expObject;
    public UILabel coinsCountLabel;
    public UILabel expCountLabel;
    
    public UISprite checkmarkIcon;
    public UISprite timerIcon;
    public UILabel timerLabel;
    private int _crafted;
    /// <summary>
    /// Remaining reload ticks, set from the VO in UpdateStateToReload and lowered by one on each
    /// Tick.
    /// </summary>
    private int _leftTime;

    private bool isPressed;

    public delegate void clickDelegate(OrderItem item);
    public delegate void requestOrderVODelegate(OrderItem item);
    /// <summary>
    /// Both events are static, so every card raises the same event and handlers get the sender as
    /// their argument.
    /// </summary>
    public static event clickDelegate OnClickAction;
    public static event requestOrderVODelegate RequestNewOrderVO;

    private OrderItemVO orderVO;

    public OrderItemVO OrderVO
    {
        get => orderVO;
        // Assigning a VO refreshes the view at once, so a VO edited after assignment is not shown
        // until Initialization runs again.
        set
        {
            orderVO = value;
            Initialization(orderVO);
        }
    }

    public int LeftTime => _leftTime;

    public void Initialization(OrderItemVO orderVO)
    {
        this.orderVO = orderVO;
        updateItemToState();
        SetLocales();
    }

    public void updateItemToState()
    {
        // A state matching no case leaves the current layout as it is, apart from the isOpen check
        // below.
        switch (OrderVO.state)
        {
            case OrderItemVO.Reload:
                UpdateStateToReload();
                break;
            case OrderItemVO.Ready:
                UpdateStateToReady();
                break;
            case OrderItemVO.InProgress:
                UpdateStateToInProgress();
                break;
            case OrderItemVO.Closed:
                DisableAll();
                break;
            case OrderItemVO.WaitingInitialization:
                UpdateToWaitingInitialization();

                break;
            
        }
        // This runs after the switch, so a slot that is not open stays hidden even when its state
        // would show a layout.
        if (!orderVO.isOpen)
        {
            DisableAll();
        }
        
    }

    
    /// <summary>
    /// Shows only the pin and the torn backing, the same base as the reload layout but without the
    /// timer.
    /// </summary>
    private void UpdateToWaitingInitialization()
    {
        DisableAll();
        pinSprite.enabled = true;
        pinShadowSprite.enabled = true;
        tornBacking.enabled = true;
    }

    private void UpdateViewToClose()
    {
        DisableAll();
        
        wholeBacking.enabled = true;

        // This translucent tint stays on the sprite until DisableAll resets the colour, which
        // every other layout does first.
        wholeBacking.color = Colors.HexToColor("FFFFFF8F");
    }

    private void UpdateStateToReload()
    {
        // Copies reloadCompleteTime into _crafted, which is only assigned here.
        _crafted = orderVO.reloadCompleteTime;
        
        // reloadCompleteTime is an absolute time on the UnixTime clock. For example, 1000 minus a
        // current time of 940 leaves 60 ticks. A time already in the past gives a negative value,
        // and the next Tick then asks for a new VO straight away.
        _leftTime = orderVO.reloadCompleteTime - UnixTime.instance.GetNowTime();
        
        DisableAll();
        
        pinSprite.enabled = true;
        pinShadowSprite.enabled = true;
        tornBacking.enabled = true;
        
        timerIcon.enabled = true;
        timerLabel.enabled = true;
    }

    private void Tick()
    {
        // The label shows the value before the decrement, so 60 is displayed on the first tick and
        // 1 on the last.
        if (LeftTime > 0)
        {
            timerLabel.text = TimeConverter.timeToCuts(LeftTime);
            _leftTime--;
        }
        else
        {
            // This fires again on every tick until a listener replaces the VO or changes its state
            // away from Reload.
            if(orderVO != null && orderVO.state == OrderItemVO.Reload)
                RequestNewOrderVO?.Invoke(this);
        }
    }

    /// <summary>
    /// Same as the in-progress layout plus the checkmark, which marks that the stock already covers
    /// the order.
    /// </summary>
    private void UpdateStateToReady()
    {
        DisableAll();
        
        coinsObject.SetActive(true);
        expObject.SetActive(true);
        
        wholeBacking.enabled = true;
        checkmarkIcon.enabled = true;
        
        coinsCountLabel.enabled = true;
        expCountLabel.enabled = true;
        
        pinSprite.enabled = true;
        pinShadowSprite.enabled = true;
        
        coinsCountLabel.text = OrderVO.coinsReward.ToString();
        expCountLabel.text = OrderVO.expReward.ToString();
    }

    public void StartFallAnim()
    {
        Debug.LogError("StartFallAnim");
        // Shows the second torn piece and starts the Animators on both torn backings, which
        // DisableAll does not stop.
        tornBacking2.enabled = true;
        tornBacking.GetComponent<Animator>().enabled = true;
        tornBacking2.GetComponent<Animator>().enabled = true;
    }

    public void StartAppearAnim()
    {
        Debug.LogError("StartAppearAnim");
        // Shows the whole backing and enables its Animator so it plays its appear animation.
        wholeBacking.enabled = true;
        wholeBacking.gameObject.GetComponent<Animator>().enabled = true;
        Debug.Log(orderVO.order);
    }

    private void UpdateStateToInProgress()
    {
        DisableAll();
        
        coinsObject.SetActive(true);
        expObject.SetActive(true);

        wholeBacking.enabled = true;
        coinsCountLabel.enabled = true;
        expCountLabel.enabled = true;
        pinSprite.enabled = true;
        pinShadowSprite.enabled = true;

        coinsCountLabel.text = OrderVO.coinsReward.ToString();
        expCountLabel.text = OrderVO.expReward.ToString();
    }

    /// <summary>
    /// Resets both backing tints to white so a tint set by one layout does not carry over into the
    /// next.
    /// </summary>
    private void DisableAll()
    {
        wholeBacking.color = Color.white;
        tornBacking.color = Color.white;
        
        
        coinsObject.SetActive(false);
        expObject.SetActive(false);

        pinSprite.enabled = false;
        pinShadowSprite.enabled = false;
        
        wholeBacking.enabled = false;
        tornBacking.enabled = false;
        timerIcon.enabled = false;
        timerLabel.enabled = false;
        checkmarkIcon.enabled = false;
        
        coinsCountLabel.enabled = false;
        expCountLabel.enabled = false;
        // tornBacking2 is shown again only by StartFallAnim.
        tornBacking2.enabled = false;
    }

    private void SetLocales()
    {
    }

    public void OnClick()
    {
        // A null check keeps a click with no listener from throwing.
        OnClickAction?.Invoke(this);
    }

    private void OnDestroy()
    {
        // Removing a handler that is not subscribed does nothing, so unsubscribing after OnDisable
        // is harmless.
        Timer.OnTick -= Tick;
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable stops an enable and disable cycle from
        // adding Tick twice, and stops the static event from holding on to hidden cards.
        Timer.OnTick += Tick;
    }

    private void OnDisable()
    {
        Timer.OnTick -= Tick;
    }
}

/// <summary>
/// Serializable data for one order slot: its state code, rewards, reload timing and required
/// materials.
/// </summary>
[Serializable]
public class OrderItemVO
{
    /// <summary>
    /// State codes compared against the state field; updateItemToState maps each code to one card
    /// layout.
    /// </summary>
    public const int Reload = 0;
    public const int Ready = 1;
    public const int InProgress = 2;
    public const int Closed = 3;
    public const int WaitingInitialization = 4;
    
    public bool isOpen = false;
    public int state;

    /// <summary>
    /// Slot number of the order; reinitItem uses it to find the list entry to replace.
    /// </summary>
    public int order;

    public int coinsReward;
    public int expReward;
    public int reloadTime;
    /// <summary>
    /// Absolute completion time, compared with UnixTime's current time to get the countdown.
    /// </summary>
    public int reloadCompleteTime;
    
    public int characterID;
    public string description = String.Empty;

    public List<OrderRequireVO> requireList = new List<OrderRequireVO>();

    public Dictionary<int, int> getRequireList()
    {
        Dictionary<int, int> returnDict = new Dictionary<int, int>();
        foreach (OrderRequireVO requireVO in requireList)
        {
            // Dictionary.Add throws if two requirements share a sid; getOrdersReq only picks
            // distinct sids, which keeps this call from failing.
            returnDict.Add(requireVO.sid, requireVO.count);
        }

        return returnDict;
    }

    public Dictionary<int, int> getReward()
    {
        // Rewards keyed by number as the code maps them: key 2 holds coinsReward and key 1 holds
        // expReward.
        Dictionary<int, int> returnDict = new Dictionary<int, int>
        {
            {
                2, coinsReward
            },
            {
                1, expReward
            }
        };

        return returnDict;
    }
}
